/*
 * Slides this object's local y toward a target that PunishMove raises or lowers, easing part of
 * the way at each physics step.
 */
using UnityEngine;

[System.Serializable]
public class PunishPlunger:MonoBehaviour {
    public Transform plunger;

    public float moveScale;
    public float moveSpeed;
    public float maxStep;

    Transform myTransform;
    float desiredPosition;

    public PunishPlunger() {
        moveScale=1;
        moveSpeed=2;
        maxStep=0.06f;
        desiredPosition=0;
    }

    public void Start() {
        myTransform=transform;
    }

    public void FixedUpdate() {
        float currentPosition=myTransform.localPosition.y;
        float step=desiredPosition-currentPosition;
        // Each step covers a moveSpeed*deltaTime fraction of the gap, capped at maxStep. A gap of
        // 5 with a deltaTime of 0.02 gives 0.2, which is capped to 0.06. The next clamp keeps y
        // from going below 0.
        step*=moveSpeed*Time.deltaTime;
        step=Mathf.Clamp(step,-1*maxStep,maxStep);
        float finalPosition=Mathf.Clamp(currentPosition+step,0,currentPosition+step);
        Vector3 newPosition=myTransform.localPosition;
        newPosition.y=finalPosition;
        myTransform.localPosition=newPosition;
    }

    public void PunishMove(float amount) {
        desiredPosition+=amount*moveScale;
    }
}
