using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BallController : MonoBehaviour {

	public BallModel model;//model da bola
	
	private Vector3 _ballStartPos;//posição inicial da bola
	private float _firstBallDistance;//distancia inicial da bola ate a cesta

	private bool _restarting;//esta reinicializando?
	private bool _startThrowing;
	private bool _throwing;//esta jogando?
	private bool _isCombing;//esta combando?
	private bool _isUsingPowerup;//esta usando powerup?
	private bool _restartIsNotCalled;//o restart foi chamado?

	private Rigidbody _physics;//controlador da fisica da bola
    private float _dificultPerDistance;//controlador de aumento da dificuldade por distancia de arremesso

    private float _startThrowTime;
    //GYROSCOPE
    private Gyroscope _gyro;
    //END GYROSCOPE

	// Use this for initialization
	void Start () {
        
		_ballStartPos = model.basketBallView.transform.position;
		_restarting = false;
		_isCombing = false;
		_restartIsNotCalled = false;
		_isUsingPowerup = false;

		_physics = model.basketBallView.GetComponent<Rigidbody>();
		_firstBallDistance = Vector3.Distance(model.basketBallView.transform.position, model.basket.transform.position);

		model.extraBasketBalls = new List<ProjectileBasketBall>();//inicializa a lista das bolas extras que aparacem quanto o player usa o powerup

        //inicializa o material padrao da bola como o material 0
		model.basketBallView.GetComponent<TrailRenderer>().material = model.trailMaterials[0];
        //desliga o trail da bola
		model.basketBallView.GetComponent<TrailRenderer>().enabled = false;

		if(model.isIABall == false && SystemInfo.supportsGyroscope == true){

			_gyro = Input.gyro;
			if(_gyro.enabled == false){
				_gyro.enabled = true;
			}
		}
	}
		
    //Método para alterar a gravidade da bola
    //O valor deve ser negativo para que o efeito fique correto
    public void SetGravity(float value){
        model.gravity = value;
    }
		
	void FixedUpdate(){
		//Soma da gravidade da bola
		_physics.AddForce(new Vector3(0,model.gravity,0), ForceMode.Acceleration);
	}
		
	// Update is called once per frame
	void Update () {
        
		if(model.isIABall==false){
			if(_throwing==false){
				
					model.basketBallView.transform.position = model.charBall.transform.position;
					model.basketBallView.transform.rotation = model.charBall.transform.rotation;
			}
			if(_startThrowing==true && _throwing==false){
				model.camera.transform.rotation = model.charCameraBase.transform.rotation;
			}else{
				if(_throwing==true && model.charCameraAnimation.GetComponentInChildren<Animation>().isPlaying == true){
					model.camera.transform.rotation=model.charCameraAnimation.transform.GetChild(0).rotation; 
				}
			}
			}
		if (model.basketBallView.transform.position.y < -10 && _restarting == false) {
			StartCoroutine (RestartPosition ());
		}
        
	}

	public void ThrowBallPerfect(object[] tracePositions){
	}

	public void HoldBall(object[] mousePosition){
		
		model.character.GetComponent<Animator>().SetBool("isHolding", true);
		
	}

	public void ReleaseBall(object[] mousePosition){
		
		model.character.GetComponent<Animator>().SetBool("isHolding", false);
		
	}
		
	//Metodo para disparar a bola em direcao a meta com o angulo igual a distancia da bola, direcao X igual a angulo da tela e direcao y primeiramente igual a velocidade da tela
	public void ThrowBall(object[] tracePositions)
	{
        if (_startThrowing)
            return;

        _startThrowTime = Time.time;
		
		_startThrowing = true;

		GameSettings.throws ++;

        if(model.isIABall == false){
        	GameHUDController.instance.DisablePUsButtons();
        }
		
        
		StartCoroutine(PlayAnimationBeforeThrow(tracePositions));
	}

	IEnumerator PlayAnimationBeforeThrow(object[] tracePositions){
		
			model.character.GetComponent<Animator>().SetBool("isThrowing",true);
			
			while(throwing == false){
				yield return null;
			}
			
			model.charCameraAnimation.GetComponentInChildren<Animation>().Play();
			Throw(tracePositions);
	}

	public void Throw(object[] tracePositions){
		
		_throwing = true;

		Vector2 firstPosition = (Vector2)tracePositions[0];
		Vector2 lastPosition = (Vector2)tracePositions[1];
		
        //Finaliza o calculo da direção em X e aplica o modificador da constante de força de arremesso
        float movementOnScreen = lastPosition.x - firstPosition.x;
        
        if(model.isIABall == false){
        	movementOnScreen *= (model.forceXMultiplier - GameSettings.initialBallBenefit);
        }else{
        	movementOnScreen *= model.forceXMultiplier;
        }

        
       //Calcula a velocidade da Bola com base nas poisções da bola e o arco alvo da tela (finalPosition) e a constante da força y
		Vector3 initialVelocity = findInitialVelocity (model.basketBallView.transform.position, model.basket.transform.position, model.forceY, 0.11f);

		//Ativando rigidbody e adicionando forca a velocidade
		model.basketBallView.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

        initialVelocity.x += movementOnScreen;
		model.basketBallView.GetComponent<Rigidbody>().velocity = initialVelocity;

		MusicController.instance.PlaySound("ThrowingBall", false);

        //Ativa o editor de trail para a bola
        model.basketBallView.GetComponent<TrailRenderer>().enabled = true;

		if(model.isIABall == false){
			stamina -= model.staminaCost;
			GameHUDController.instance.UpdateStaminaBar();
		}

	}

	public IEnumerator RestartPosition(){
		//Verifica de o reset nao esta sendo chamado
		if(_restarting == false && _restartIsNotCalled == false){

            _restartIsNotCalled = true;

            //Verifica se todas as bolas foram finalizadas
            bool allBallsHitted = true;
            do{
            	foreach(ProjectileBasketBall p in model.extraBasketBalls){
					allBallsHitted = p.hitFloor;
					if(p.hitFloor == false){
						break;
					}
				}
				yield return null;
			}while(allBallsHitted == false);

			_restarting = true;
			
			yield return new WaitForSeconds(model.restartSeconds);

			//Verifica de o reset nao esta sendo chamado
			_restartIsNotCalled = false;
			
			GameHUDController.instance.VerifPoints();
			SetPositions();
			
		}//reset is not called
	}
	
	//Método que manda a bola para sua posição inicial após cair no chão ou outro objeto de colisão
	private void SetPositions(){
		Vector3 pos = _ballStartPos;
        Vector3 normalizedDifficultVector;
		float dificultDecimal = Random.Range(GameSettings.difficultInitialRange, GameSettings.difficultFinalRange);

        ///desliga o trail da bola
        model.basketBallView.GetComponent<TrailRenderer>().enabled = false;


		if(model.isIABall == true){
			pos = model.camera.transform.position;
			
			pos.x = Random.Range(-3f,3f);
			pos.z -= model.cameraDistance;
			
			if(model.isMakingPoint == false){
				GameSettings.opponentComboSequence = 0;
			}
			
		}else{
            normalizedDifficultVector = new Vector3(Random.Range(-1f,1f), Random.Range(-1f,1f), dificultDecimal);

			normalizedDifficultVector = model.spawnArea.transform.TransformPoint(normalizedDifficultVector * 0.5f);

			pos.x = normalizedDifficultVector.x;
			pos.z = normalizedDifficultVector.z;

			if(dificultDecimal < -0.5f){
				GameSettings.diffCoinsMultiplier = 3;
			}else if(dificultDecimal < 0f){
				GameSettings.diffCoinsMultiplier = 2;
			}else if(dificultDecimal < 0.5f){
				GameSettings.diffCoinsMultiplier = 1;
			}else{
				GameSettings.diffCoinsMultiplier = 1;
			}
		}
		
		//Congela movimentacoes indesejadas
		model.basketBallView.GetComponent<Rigidbody>().constraints = (RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ);
		model.basketBallView.transform.position = pos;
		//Olha para a meta
		model.basketBallView.transform.LookAt(model.basket.transform);

		if(model.isIABall == false){
			//Pega a posição atual da camera
			float cameraDistanceY = 2f;
			//Altera a posição da camera de acordo com a posição do objeto de destino vista no Editor de Projetos (estático)
			Vector3 camPos = model.basketBallView.transform.position - (model.basketBallView.transform.forward * model.cameraDistance);
			//Pega a distancia da camera do chão desejada no Editor de Projetos posição (estático)
			camPos.y = cameraDistanceY;

			//Aplica a posição criada anteriormente à camera principal
			model.camera.transform.position = camPos;
			//Câmera olha para o aro
			model.camera.transform.LookAt(model.basketLookAt.transform);
			//Para a animação da câmera
			
			model.charCameraAnimation.GetComponentInChildren<Animation>().Stop();	
			//Desativa a animação de arremesso
			model.character.GetComponent<Animator>().SetBool("isThrowing", false);
			model.character.transform.position = model.camera.transform.FindChild("PlayerFollow").position;
			model.character.transform.rotation = model.camera.transform.FindChild("PlayerFollow").rotation;
			//Câmera olha para o aro
			model.camera.transform.LookAt(model.basketLookAt.transform);
			
			
			model.charCameraAnimation.transform.position = model.camera.transform.position;
			
			model.charCameraAnimation.transform.rotation = model.camera.transform.rotation;

			//Reativo os botãoes de PowerUp
			GameHUDController.instance.EnablePUsButtons();

            Debug.Log("Tempo de lançamento: " + (Time.time - _startThrowTime));
		}		
		
		_restarting = false;
		model.isMakingPoint = false;
		_throwing = false;
		_startThrowing = false;
		_isUsingPowerup = false;
		//destruindo bolas extras se existirem		
		foreach(ProjectileBasketBall p in model.extraBasketBalls){
			Destroy(p.gameObject);
		}

		model.extraBasketBalls.Clear();
		model.extraBasketBalls = new List<ProjectileBasketBall>();


		//atualizando os botoes de powerup
		GameHUDController.instance.UpdatePowerUpButtons();

	}

	public void ThrowBallInvoke(){

		ThrowBallPerfect(new object[2] { new Vector2(0, 0f), new Vector2(0, 1f) });
	}
		

	//Começa o efeito visual das bolas 2x3x e ativa a variável _isCombing
	public void StartComboFX(int comboValue = -1){

		if(comboValue != -1){
			model.pointsMultiplier = comboValue;

		}else if(model.pointsMultiplier < model.maxMultiplier){
			model.pointsMultiplier ++;
		}
		
		StopBallsFX();

		GameObject FxObject = (GameObject)model.FXs["x" + model.pointsMultiplier];

		FxObject.SetActive(true);
		FxObject.GetComponent<ParticleSystem>().Play();
		
		model.basketBallView.GetComponent<TrailRenderer>().material = model.trailMaterials[model.pointsMultiplier - 1];
		_isCombing = true;
	}
		
	//Para o efeito visual das bolas 2x3x e desativa a variável _isCombing
	public void StopComboFX(){
		StopBallsFX();
		
		_isCombing = false;
		model.pointsMultiplier = 1;
	}

	private void StopBallsFX(){
		GameObject FxObject;

		FxObject = model.FXs["x2"] as GameObject;

		FxObject.GetComponent<ParticleSystem>().Stop();
		FxObject.SetActive(false);
		
		FxObject = model.FXs["x3"] as GameObject;
		
		FxObject.GetComponent<ParticleSystem>().Stop();
		FxObject.SetActive(false);

		model.basketBallView.GetComponent<TrailRenderer>().material = model.trailMaterials[0];
	}
	
	//Método que calcula a força inicial da bola baseado na gravidade, altura máxima do arco, distancia da bola até o tabelão, e um assistente de range
	//para acertar o arremesso
	public Vector3 findInitialVelocity(Vector3 startPosition, Vector3 finalPosition, float maxHeightOffset = 0.6f, float rangeOffset = 0.11f){
		Vector3 velocity = new Vector3();
		
		//distancia reta da bola ate o alvo (aro)
		Vector3 planarTarget = new Vector3(finalPosition.x, 0, finalPosition.z);
		Vector3 planarPos = new Vector3(startPosition.x, 0, startPosition.z);
		Vector3 planarDifference = planarTarget - planarPos;
		//magnitude do vetor planarDifference
		float range = planarDifference.magnitude;
		range += rangeOffset;
		//cria um vetor normalizado da distancia para ser usado na direcao da força no xz
		Vector3 planarDir = planarDifference.normalized;
		
		float maxHeight = finalPosition.y + maxHeightOffset;

		if(range / 2 > maxHeight){
			maxHeight = range / 2;		
		}
		
		//setando no y, o que fica mais facil para depois
		velocity.y = Mathf.Sqrt(-2 * model.gravity * (maxHeight - startPosition.y));
		
		//calculo dos tempos de subida e descida
		float timeToMax = Mathf.Sqrt(-2 * (maxHeight - startPosition.y) / model.gravity);		
		float timeInDown = Mathf.Sqrt(-2 * (maxHeight - finalPosition.y) / model.gravity);
		
		//calculo do tempo total
		float totalTime = timeToMax + timeInDown;	
		
		float planarSpeed = range / totalTime;
		
		velocity.x = planarSpeed * planarDir.x;
		velocity.z = planarSpeed * planarDir.z;
		
		return velocity;		
	}

	public bool startThrowing{
		get{return _startThrowing;}
		set{_startThrowing = value;}
	}

	public bool throwing{
		get{return _throwing;}
		set{_throwing = value;}
	}//throwing

	public bool restarting{
		get{return _restarting;}
	}//restarting

	public bool isCombing{
		get{return _isCombing;}
	}//isCombing

	public bool isUsingPowerup{
		get{return _isUsingPowerup;}
		set{_isUsingPowerup = value;}
	}//isUsingPowerup

	public float stamina{
		get{return GameSettings.stamina;}
		set{
			GameSettings.stamina = value;
			model.charAnimSpeed = 0.5f + (GameSettings.stamina * 0.01f);
		}
	}
}
