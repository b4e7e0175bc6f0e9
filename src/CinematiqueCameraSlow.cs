using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CinematiqueCameraSlow : MonoBehaviour {

    public Image Fader;
    public bool ShouldFade;
    public Color FaderColor;
    public float FadeDuration;
    public float FadeDelay;

    public Transform Target;

    public Vector3 Movement;

    public float Duration;
    public float DelayBefore;

    public Vector3 StartPoint;
    public Vector3 EndPoint;
    public bool AbsolutePositionMode;


    public bool ShouldAnimateFov;
    public Vector2 FovStartFovEnd;
    public float FovDuration;


    public bool ShouldWaitForStart;
    public bool ChainSomething;
    public GameObject NextContainer;
    public string MessageToSend;

	// Use this for initialization
	void Start () {
        if (ShouldFade)
        {
            // The Fader starts at FaderColor, including its alpha, and FadeFader then tweens it to
            // transparent after FadeDelay.
            Fader.color = FaderColor;
            Fader.gameObject.SetActive(true);
            FadeFader();
            // Fades back in so the fade ends just as the move ends: it starts at DelayBefore +
            // Duration − FadeDuration.
            UnFadeFader(DelayBefore + Duration - FadeDuration);
        }
        else
        {
            Fader.gameObject.SetActive(false);
        }

        if (AbsolutePositionMode)
        {
            transform.position = StartPoint;
            transform.DOMove(EndPoint, Duration).SetDelay(DelayBefore);
        }
        else
        {
            // Relative mode targets the position held at Start plus Movement; starting at (0,0,0)
            // with Movement (0,2,10) ends at (0,2,10).
            transform.DOMove(transform.position + Movement, Duration).SetDelay(DelayBefore);
        }


        if (ShouldAnimateFov)
        {
            GetComponent<Camera>().fieldOfView = FovStartFovEnd.x;
            // The tween runs from the start FOV that was just assigned to FovStartFovEnd.y, with
            // the getter and setter fetching the Camera on every step.
            DOTween.To(() => GetComponent<Camera>().fieldOfView, x => GetComponent<Camera>().fieldOfView = x, FovStartFovEnd.y, FovDuration);
        }


	}

    public void FadeFader(){
        Fader.DOFade(0, FadeDuration).SetDelay(FadeDelay);
        

    }

    public void UnFadeFader(float d)
    {
        // ChainSomething is read when the fade completes, not when the tween is scheduled.
        Fader.DOFade(1, FadeDuration).SetDelay(d).OnComplete(()=>{
            if(ChainSomething)
                ToDoAfter();
        
        });
    }

    public void ReplaceToStart()
    {
        transform.position = StartPoint;
        GetComponent<Camera>().fieldOfView = FovStartFovEnd.x;
        LookTargetNow();
    }

    public void ReplaceToEnd()
    {
        transform.position = EndPoint;
        GetComponent<Camera>().fieldOfView = FovStartFovEnd.y;
        LookTargetNow();
    }

    public void SetStartFov()
    {
        FovStartFovEnd = new Vector2(GetComponent<Camera>().fieldOfView, FovStartFovEnd.y);
    }

    public void SetEndFov()
    {
        FovStartFovEnd = new Vector2(FovStartFovEnd.x, GetComponent<Camera>().fieldOfView);
    }

    public void SetStart()
    {
        StartPoint = transform.position;
    }

    public void SetEnd()
    {
        EndPoint = transform.position;    
    }

    public void LookTargetNow()
    {
        transform.LookAt(Target);
    }

    /// <summary>
    /// Aims the camera after the frame's tween has moved it, so the look direction matches the new
    /// position.
    /// </summary>
    void LateUpdate()
    {
        transform.LookAt(Target);
    }

    /// <summary>
    /// Nothing is sent when NextContainer is null; by default SendMessage logs an error if no
    /// component on NextContainer has the method.
    /// </summary>
    public void ToDoAfter()
    {
        if (NextContainer != null)
        {
            NextContainer.SendMessage(MessageToSend);
        }
    }
}
