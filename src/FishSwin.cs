/*
 * In edit mode and in play, stretches the x scale back and forth between 1 - MaxSize and 1 +
 * MaxSize at a rate set by Speed.
 */
using UnityEngine;
[ExecuteInEditMode]
public class FishSwin : MonoBehaviour {
    public float Speed = 1f;
    public float MaxSize = .2f;    	
	void Update () {
        this.transform.localScale = new Vector3(1 - MaxSize + Mathf.PingPong(Time.time * Speed, MaxSize*2), 1, 1);
    }      
}
