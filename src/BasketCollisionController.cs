/*
 * Awards points when a ball leaves the rim trigger while falling, so a ball rising through the rim
 * never scores. The player branch accepts the main ball or an extra ball named with a "projectile"
 * prefix, while the opponent branch matches only the opponent's main ball. Setting isMakingPoint
 * on the scoring ball stops a later exit from counting it twice until that flag is cleared. A
 * player basket updates score, hit count, session coins, particles, camera shake and sounds, then
 * asks the HUD to re-check points.
 */
using UnityEngine;

public class BasketCollisionController : MonoBehaviour {

	public BasketCollisionModel model;//Model da colisão do aro

	/// <summary>
	/// Because &amp;&amp; binds tighter than ||, the player condition is two alternatives: the main
	/// player ball falling and unmarked, or a projectile ball falling and unmarked.
	/// </summary>
	void OnTriggerExit(Collider col){//quando sai do trigger
		//Verifica se o player fez cesta
		if( col.gameObject.name == model.playerBall.model.basketBallView.name&&
			model.playerBall.model.isMakingPoint == false &&
			model.playerBall.model.basketBallView.GetComponent<Rigidbody>().velocity.y < 0||
			col.gameObject.name == "projectile" + model.playerBall.model.basketBallView.name &&
			col.gameObject.GetComponent<ProjectileBasketBall>().isMakingPoint == false &&
			col.gameObject.GetComponent<Rigidbody>().velocity.y < 0){


			if(col.GetComponent<ProjectileBasketBall>() != null){
				col.GetComponent<ProjectileBasketBall>().isMakingPoint = true;
			}else{
				model.playerBall.model.isMakingPoint = true;
			}

			model.hudController.model.playerPoints += model.playerBall.model.pointValue * model.playerBall.model.pointsMultiplier;

			GameSettings.hitThrows ++;
			GameSettings.points = model.hudController.model.playerPoints;

			// Coins also scale with the spawn difficulty tier, so pointValue 2, pointsMultiplier 3
			// and diffCoinsMultiplier 2 give 12 coins.
			int coins = model.playerBall.model.pointValue * model.playerBall.model.pointsMultiplier * GameSettings.diffCoinsMultiplier;
			GameSettings.sessionCurrency += coins;

			// One burst at time zero emits exactly one coin particle per coin earned.
			model.moneyEarned.emission.SetBursts(new ParticleSystem.Burst[]{
    			new ParticleSystem.Burst(0f, (short)coins, (short)coins)});

			model.moneyEarned.Play();

			model.pointsFX[0].Play();
			
			if(model.playerBall.isCombing || model.playerBall.isUsingPowerup){
				model.pointsFX[1].Play();
			}

			iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("time",0.6f,"amount", new Vector3(0.5f,0.5f,0f), "islocal",true));

			MusicController.instance.PlaySound("HittingBasket", false);
			MusicController.instance.PlaySound("PlayerPoint",false);

			GameHUDController.instance.VerifPoints();
		}
		//verifica se a bola de oponente faz cesta
		if( col.gameObject.name == model.opponentBall.model.basketBallView.name &&
		    model.opponentBall.model.isMakingPoint == false){
			
			if(model.opponentBall.model.basketBallView.GetComponent<Rigidbody>().velocity.y < 0){
				
				model.hudController.model.opponentPoints += model.opponentBall.model.pointValue * model.opponentBall.model.pointsMultiplier;

				if(col.GetComponent<ProjectileBasketBall>() != null){
					col.GetComponent<ProjectileBasketBall>().isMakingPoint = true;
				}else{
					model.opponentBall.model.isMakingPoint = true;
				}
				
				MusicController.instance.PlaySound("HittingBasket", false);

				GameHUDController.instance.VerifPoints();
				
			}
			
			
		}
		
		
	}
	
}
