/*
 * Drives a Spine skeleton's animation from a chosen behaviour and reports through static events
 * when the character stops moving or when its short hand wave ends, so a listener can schedule the
 * character's next action.
 */
using System;
using UnityEngine;

public class Character : MonoBehaviour {
	[SerializeField]
	private Spine.Unity.SkeletonAnimation character;

	private Animator animator;
	public Behaviour behaviour;

	public static Action<Character> stopMove;
	public static Action<Character> stopAnimHandWaveShort; 

	
	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		// Picks the starting animation on track 0. Only the hand wave plays once; the idle and run
		// animations loop.
		switch (behaviour) {
			case Behaviour.stand:
			character.state.SetAnimation(0,"Idle2",true);
			break;
			case Behaviour.handWaveShort:
			character.state.SetAnimation(0,"HandWaveShort",false);
			break;
			case Behaviour.run:
			character.state.SetAnimation(0,"Run",true);
			break;
		}
		
		character.state.End += OnEndAnim;
		
	}

	void OnDestroy() {
		character.state.End -= OnEndAnim;
	}
	
	public void StopMoveCherecter () {
		// Turning the Animator off halts the movement before the idle loop starts and listeners
		// are told.
		animator.enabled = false;
		character.state.SetAnimation(0,"Idle1",true);
		if(stopMove != null)
			stopMove(this);
	}

	public void MoveCherecter () {
		animator.enabled = true;
		character.state.SetAnimation(0,"Run",true);
	}

	public void HandWaveShort () {
		character.state.SetAnimation(0,"HandWaveShort",false);
	}

	public void OnEndAnim (Spine.TrackEntry trackEntry) {
		// Raised only for characters whose behaviour is handWaveShort, so a wave played on a
		// running character does not start a repeating wave.
		if(trackEntry.Animation.Name == "HandWaveShort" && behaviour == Behaviour.handWaveShort) {
			if(stopAnimHandWaveShort != null)
				stopAnimHandWaveShort(this);
		}
	}

}
