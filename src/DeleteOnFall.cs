/*
 * Once a ball's object drops below y = -5 while not anchored and not preloading, this sends
 * DeleteFall to it and removes this component.
 */
using UnityEngine;

[System.Serializable]
public class DeleteOnFall : MonoBehaviour {
	public Ball ball;
	
	public void  Start (){
		ball = GetComponent(typeof(Ball)) as Ball;
	}

	public void  Update (){
		if (!BallManager.instance) return;
		// don't apply in preloading
		if (ball && BallManager.instance.preloading) {
			return;
		}
		if ((transform.position.y < -5) && (ball) && (!ball.anchored)) {
			SendMessage("DeleteFall",SendMessageOptions.DontRequireReceiver);
			Destroy(this);
		}
	}
}
