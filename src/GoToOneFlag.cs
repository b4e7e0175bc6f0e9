using UnityEngine;

public class GoToOneFlag : MonoBehaviour {


    public Animator _animator;

    //Time to go to the flag
    public float TimeToGo;

    float realTimeToGo;

	/// <summary>
	/// The clip is treated as 233 equal steps, so TimeToGo 117 gives a normalised time of about
	/// 0.5.
	/// </summary>
	float nbFlags = 233f;

	void Start () 
    {
        _animator = GetComponent<Animator>();
        // Speed 0 freezes the animator, so Play only jumps to one frame.
        _animator.speed = 0;        
	}
	
	void Update () 
    {

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Debug.Log("Random Frame");
            //Convert Time to frame with the number of Frames
            realTimeToGo = TimeToGo / nbFlags;
            _animator.Play("FlagAnimatedUi", -1, realTimeToGo);
            _animator.speed = 0f;
        }
	}
}
