/*
 * Lets a touch drag scroll the camera over a map along one axis or both, clamped between bounds
 * taken from the map_begin and map_end objects. SetCameraPosition must run before dragging, since
 * it fills the clamp fields Update uses; until then they are zero and any drag pins that axis at
 * the origin. A drag that adds up to more than 0.05 units switches the phase to MoveMap, and one
 * second after the touch ends SetPhaseWaitUser returns it to WaitUser. OnRotate resizes the camera
 * to fit the map.
 */
using UnityEngine;

public enum mapDirect {Vertical, Horisontal, TwoDimensions};

public class CameraControllerMap : MonoBehaviour {

	public mapDirect direct;
	public float widthMap;
	public float widthMapWeb;
	public int heightMap;
	
	private float xCur, yCur;
	/// <summary>
	/// Scales the touch delta into world units; a delta of 50 moves the camera by 0.6.
	/// </summary>
	private float speed = 0.012f;
	
	/// <summary>
	/// Sum of absolute movement during the current drag, reset on any frame without a qualifying
	/// move, so only more than 0.05 in total switches to MoveMap.
	/// </summary>
	private float cumDeltaY;
	private float cumDeltaX;

	float clampBeginX;
	float clampEndX;
	float clampBeginY;
	float clampEndY;
	
	void OnEnable(){
		
		InterfaceController.OnRotate+= SetCamera;
		
	}
	
	void OnDisable(){
		
		InterfaceController.OnRotate-= SetCamera;
		
	}
	
	void Start () {
		
	}
	
	void Update () {

		// Dragging works only in the MoveMap or WaitUser phases; every other frame resets the
		// accumulated distances.
		if(BaseController.touchEvent(PhasesTouch.Moved) && (Base.GamePhase == Phases.MoveMap || Base.GamePhase == Phases.WaitUser)){

			if(direct == mapDirect.Vertical){
				yCur = transform.position.y;
				
				float delta = BaseController.getDeltaPositionY(1) * speed;
				
				cumDeltaY += Mathf.Abs(delta);
				
				if(cumDeltaY > 0.05)
					Base.GamePhase = Phases.MoveMap;
				
				// The camera moves against the finger delta, and the other axis and z are fixed at
				// 0 and -10.
				transform.position = new Vector3(0, Mathf.Clamp(yCur - delta, clampBeginY, clampEndY), -10);
			}
			
			if(direct == mapDirect.Horisontal){
				xCur = transform.position.x;
				
				float delta = BaseController.getDeltaPositionX(1) * speed;
				
				cumDeltaX += Mathf.Abs(delta);
				
				if(cumDeltaX > 0.05)
					Base.GamePhase = Phases.MoveMap;
				
				transform.position = new Vector3(Mathf.Clamp(xCur - delta, clampBeginX, clampEndX), 0, -10);
			}
			
			if(direct == mapDirect.TwoDimensions){
				xCur = transform.position.x;
				
				float deltaX = BaseController.getDeltaPositionX(1) * speed;
				cumDeltaX += Mathf.Abs(deltaX);
				
				yCur = transform.position.y;
				float deltaY = BaseController.getDeltaPositionY(1) * speed;
				cumDeltaY += Mathf.Abs(deltaY);
				
				if(cumDeltaX > 0.05f || cumDeltaY > 0.05f)
					Base.GamePhase = Phases.MoveMap;
				
				transform.position = new Vector3(Mathf.Clamp(xCur - deltaX, clampBeginX, clampEndX), Mathf.Clamp(yCur - deltaY, clampBeginY, clampEndY), -10);
			}
		}else{
			cumDeltaX = 0;
			cumDeltaY = 0;
		}

		if(BaseController.touchEvent(PhasesTouch.Ended)){
			
			if(Base.GamePhase == Phases.MoveMap){
				// SetPhaseWaitUser rechecks the phase after the one-second delay, so a phase set
				// elsewhere in the meantime is kept.
				Invoke("SetPhaseWaitUser",1);
			}
			
		}
		
	}
	
	void SetCamera(){
		if (direct == mapDirect.Vertical || direct == mapDirect.TwoDimensions){
			// Fits widthMap across the screen width: a 1080x1920 screen with widthMap 1080 gives
			// 1920 / 1 / 2 / 100 = 9.6.
			gameObject.GetComponent<Camera>().orthographicSize = (Screen.height / (Screen.width / this.widthMap) / 2f) / 100;
		}
		
		if(direct == mapDirect.Horisontal){
			// Dividing by 2f keeps the fraction of the integer height; heightMap 640 gives 3.2.
			gameObject.GetComponent<Camera>().orthographicSize = heightMap / 2f / 100;
		}
	}
	
	public void SetCameraPosition(GameObject mapround){
		
		// Insets each bound by half of Base.cameraWidth() or cameraHight(), so the camera centre
		// stops that far inside map_begin and map_end.
		this.clampBeginX = GameObject.Find("map_begin").transform.position.x + Base.cameraWidth() / 2f;
		this.clampEndX = GameObject.Find("map_end").transform.position.x - Base.cameraWidth() / 2f;
		this.clampBeginY = GameObject.Find("map_begin").transform.position.y + Base.cameraHight() / 2f;
		this.clampEndY = GameObject.Find("map_end").transform.position.y - Base.cameraHight() / 2f;
		// The camera centres on the given object along the allowed axes, clamped to the bounds
		// just computed.
		Vector3 posround = mapround.transform.position;
		
		if(direct == mapDirect.Vertical){
			gameObject.transform.position = new Vector3(0, Mathf.Clamp(posround.y, clampBeginY, clampEndY), -10);
		}
		
		if(direct == mapDirect.Horisontal)
			gameObject.transform.position = new Vector3(Mathf.Clamp(posround.x, clampBeginX, clampEndX), 0, -10);
		
		if(direct == mapDirect.TwoDimensions)
			gameObject.transform.position = new Vector3(Mathf.Clamp(posround.x, clampBeginX, clampEndX), Mathf.Clamp(posround.y, clampBeginY, clampEndY), -10);
		
	}
	
	void SetPhaseWaitUser(){
		if(Base.GamePhase == Phases.MoveMap){
			Base.GamePhase = Phases.WaitUser;
		}
	}
	
}
