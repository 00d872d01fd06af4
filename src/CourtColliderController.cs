using UnityEngine;

public class CourtColliderController : MonoBehaviour {
	public CourtColliderModel model;//model do colisor da quadra
	private int _comboPlayerCount;//variavel auxiliar para armazenar a quantidade de combos feitas em sequencia do player
	private int _comboOpponentCount;//variavel auxiliar para armazenar a quantidade de combos feitas em sequencia do oponente
	void OnCollisionEnter(Collision col){
		MusicController.instance.PlaySound("HittingFloor",false);

		if(col.gameObject.GetComponent<Rigidbody>().constraints != RigidbodyConstraints.None){
			return;
		}

		bool projectileBall = col.gameObject.name == "projectile" + model.playerBall.model.basketBallView.name;
		//Verifica se a bola que bateu no chão é uma bola do tipo projétil e já foi finalizada
		if(projectileBall && col.gameObject.GetComponent<ProjectileBasketBall>().hitFloor == true){
			return;
		}

		//Se for uma bola normal ou uma bola do tipo projétil
		if(col.gameObject.name == model.playerBall.model.basketBallView.name || projectileBall){
			
			if(model.playerBall.restarting == false){
				
				//se a bola fez a cesta pode contar para o combo se cair no chao
				if(model.playerBall.model.isMakingPoint == true || (projectileBall && col.gameObject.GetComponent<ProjectileBasketBall>().isMakingPoint == true)){
					
					_comboPlayerCount ++;
					
					GameSettings.comboSequence ++;
					if(GameSettings.comboSequence > GameSettings.maxComboSequence){
						GameSettings.maxComboSequence = GameSettings.comboSequence;
					}
					
					if(_comboPlayerCount > GameSettings.maxCombos){
						GameSettings.maxCombos = _comboPlayerCount;
					}
					
					if(_comboPlayerCount >= model.playerBall.model.minimumToCombo){
						GameHUDController.instance.ShowComboPlayer();
					}
					
					//metodo para iniciar combo da bola
					if(_comboPlayerCount >= model.playerBall.model.minimumToCombo * model.playerBall.model.pointsMultiplier){
						model.playerBall.StartComboFX();
					}
				}
				else{		
					CheckIfHasACombo();
					model.playerBall.StopComboFX();
					_comboPlayerCount = 0;
					GameHUDController.instance.HideComboPlayer();
					GameSettings.comboSequence = 0;
				}	
				
				if(projectileBall){
					col.gameObject.GetComponent<ProjectileBasketBall>().hitFloor = true;
				}else{
					StartCoroutine(model.playerBall.RestartPosition());
				}
				
			}//restarting

		}//IsTheRightBall
		
		if(col.gameObject.name == model.opponentBall.model.basketBallView.name){
			
			if(model.opponentBall.restarting == false){
				
				//se a bola fez a cesta pode contar para o combo se cair no chao
				if(model.opponentBall.model.isMakingPoint == true){
					
					_comboOpponentCount ++;
					
					GameSettings.opponentComboSequence ++;
					
					
					
					if(_comboOpponentCount >= model.opponentBall.model.minimumToCombo){
						GameHUDController.instance.ShowComboOpponent();
					}
					
					if(_comboOpponentCount >= model.opponentBall.model.minimumToCombo * model.opponentBall.model.pointsMultiplier){
						model.opponentBall.StartComboFX();
					}
				}
				else{		
					model.opponentBall.StopComboFX();
					_comboOpponentCount = 0;
					GameSettings.opponentComboSequence = 0;
					
					GameHUDController.instance.HideComboOpponent();
				}		
				
				StartCoroutine(model.opponentBall.RestartPosition());
				
			}//restarting
			
		}//IsTheRightBall

	}//OnCollisionEnter

	//Método que verifica se o player tem o numero de combos minimos para a sequência. Caso tenha ele ativa a variável global GameSettings.combos, que 
	//trata de missões 
	public void CheckIfHasACombo(){
		if(_comboPlayerCount >= model.playerBall.model.minimumToCombo){
			GameSettings.combos ++;
		}
	}


}
