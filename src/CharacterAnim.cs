/*
 * Drives the character's Animator through its integer State parameter and passes sprite ordering
 * on to Base.
 */
using UnityEngine;

public class CharacterAnim : MonoBehaviour {

	/// <summary>
	/// Makes CheckManiaTime set State 3 at most once per component, and only in Standart or Claw
	/// rounds with maniatime set.
	/// </summary>
	bool maniatime = false;

	// Use this for initialization
	void Start () {
		
	}

	public void SetState(int state){
		gameObject.GetComponent<Animator>().SetInteger("State", state);
	}
	
	void ResetState(){
		gameObject.GetComponent<Animator>().SetInteger("State", 0);
	}
	
	public void ChangeSpritesOrder(int order){
		Base.SetSpritesOrderChild(gameObject, order);	
	}
	
	public void CheckManiaTime(){
		if((Base.currentRound().typround == RoundType.Standart || Base.currentRound().typround == RoundType.Claw) && Base.currentRound().maniatime && !maniatime){
			maniatime = true;
			gameObject.GetComponent<Animator>().SetInteger("State", 3);	
		}
	}
	
}
