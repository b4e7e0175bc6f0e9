/*
 * Lets the locally owned player perform flips while airborne. Each frame, a detected direction
 * becomes a Direction flag, is queued in ope (at most two entries), and the head of the queue
 * plays as a 360-degree DOTween rotation. A finished flip leaves the queue, shows its name and
 * score on FlipTxt, adds the score to the Photon player and plays a sound. A collision completes
 * or cancels the running flip, empties the queue and marks the player grounded. isTweening keeps a
 * second flip from starting before the current one ends.
 */
using Assets.Scripts;
using DG.Tweening;
using P31RestKit;
using Photon;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

public class TricksController : Photon.MonoBehaviour
{
	private Player_Health playerHealthScript;

	public float minSwipeDistY;
	public float minSwipeDistX;
	private Vector3 startPos;
	public Transform COM;
	public Tweener lastTween;
	public bool isTweening;
	public bool isAdjusting;
	public Tweener adjustTween;
	public Tweener TrickNameTween;
	private Vector3 startAngles;
	private float startAngleX;
	private float startAngleY;
	private float startAngleZ;
	public Text FlipTxt;
	public CanvasGroup FlipTxtCG;

	private IInputDetector inputDetector;

	public SmoothFollow camScript;


	public List<Tweener> adjustTweens = new List<Tweener>();

	/// <summary>
	/// Pending trick names, at most two; the head is removed when its flip completes.
	/// </summary>
	public List<string> ope = new List<string>();


	public bool Grounded = true;


	private Vector3 curNormal = Vector3.up;


	public SwipeDirection Direction
	{
		get;
		set;
	}


	void OnCollisionEnter(Collision col)
	{
		// Only the owning client resolves landings.
		if (!photonView.isMine)
			return;

		// Checks the player's own collider that made the contact, not the object that was hit.
		bool isSphere = col.contacts[0].thisCollider.GetType() == typeof(SphereCollider);
		bool isBall = col.contacts[0].thisCollider.tag == "Ball";

		// si c'est quelque chose d'autre que la boule, on resigne les conditions
		if( isSphere && isBall == false ) {

			// si on est encore en air
			if( lastTween != null ) {
				// si plus de 70% du tween est écoulé
				if( lastTween.ElapsedPercentage() > 0.7f )
					lastTween.Kill(true);
				// sinon annule le tween et met la camera en angle
				else
				{
					// Under 70%, the flip is killed without completing, so it scores nothing and
					// the camera leaves its in-air mode.
					camScript.SetCamInAir(false);
					lastTween.Kill(false);
				}				
			}
		} else if (lastTween != null)
		{
			// Contacts on any other collider of the player cancel the flip the same way.
			camScript.SetCamInAir(false);
			lastTween.Kill(false);
		}


		// Reset so the next jump starts with an empty queue and no flip in progress.
		isTweening = false;
		ope.Clear();
		Grounded = true;
	}

	void Start()
	{
		if (photonView.isMine == false)
		{
			return;
		}

		playerHealthScript = GetComponent<Player_Health>();


		GameObject FlipTxtObj = GameObject.Find("FlipTxt");
		if (FlipTxtObj)
		{
			FlipTxt = FlipTxtObj.GetComponent<Text>();
			FlipTxtCG = FlipTxtObj.GetComponent<CanvasGroup>();
		}

		// Touch swipes on Android, arrow keys elsewhere; both give directions through
		// IInputDetector.
		if (Application.platform == RuntimePlatform.Android)
		{
			inputDetector = new SwipeDetector();
		}
		else
		{
			inputDetector = new ArrowKeysDetector();
		}
		camScript = FindObjectOfType<SmoothFollow>();
	}


	public void KillAdjustTween()
	{
		// Stops every active DOTween tween, flip tweens included.
		DOTween.KillAll();
	}


	public void AdjustXRotation()
	{
		RaycastHit hit;
		Vector3 down = this.transform.TransformDirection(Vector3.down);

		if (Physics.Raycast(transform.position, down, out hit))
		{
			if (isAdjusting)
			{
				KillAdjustTween();
			}

			isAdjusting = true;


			

			Debug.Log("new adjust tween");

			// The rotation taking world up onto the surface normal holds the slope's pitch and
			// roll; keeping the current local yaw tilts the body to the ground over 3 s without
			// turning it.
			Quaternion rot = Quaternion.FromToRotation(Vector3.up, hit.normal);		
			Vector3 normalVect = rot.eulerAngles;			
			
			Vector3 rotU = new Vector3(normalVect.x, transform.localEulerAngles.y, normalVect.z);
		
			adjustTween = transform.DOLocalRotate(rotU, 3).OnComplete(() =>
			{
				isAdjusting = false;
			});

			adjustTweens.Add(adjustTween);
		}	
	}
	private void SelfRotation(float x = 0, float y = 0, float z = 0)
	{

		// Ignored while a flip runs, so only the head of the queue gets started.
		if (isTweening) return;
		
		startAngles = transform.rotation.eulerAngles;
		startAngleX = startAngles.x;
		startAngleY = startAngles.y;
		startAngleZ = startAngles.z;

		float rotTime = 1;

		// Duration by axis: front flip 1.5 s, back flip 2 s, side flips 1 s.
		if (x > 0)
		{
			rotTime = 1.5f;
		}
		else if (x < 0)
		{
			rotTime = 2f;
		}
		else if (z > 0)
		{
			rotTime = 1f;
		}
		else if (z < 0)
		{
			rotTime = 1f;
		}

		camScript.SetCamInAir(true);
		isTweening = true;
		// FastBeyond360 makes an added 360 degrees a full turn instead of no change.
		lastTween = transform.DORotate(new Vector3(startAngleX + x, startAngleY + y, startAngleZ + z), rotTime, RotateMode.FastBeyond360)
			.OnComplete(() => {

				isTweening = false;
				// Drops the finished trick from the head of ope.
				ope.RemoveAt(0);

				string txt = string.Empty;
				int score = 0;

				// flip text
				if (x > 0)
				{
					txt = "Front flip";
					score = 250;
				}
				else if (x < 0)
				{
					txt = "Back Flip";
					score = 500;
				}
				else if (z > 0)
				{
					txt = "Left Flip";
					score = 100;
				}
				else if (z < 0)
				{
					txt = "Right Flip";
					score = 100;
				}

				// Example: x = -360 shows "Back Flip +500".
				FlipTxt.text = txt + " +" + score;

				// add score
				PhotonNetwork.player.AddScore(score);

				FlipTxtCG.ShowThenHideCanvasGroup(3, 0);

				camScript.SetCamInAir(false);
				SoundController.instance.PlayOnTricksSound();
			});

	}

	public void HideTrickName()
	{
		if (TrickNameTween != null)
		{
			// Fades the flip text to invisible over 2 s, but only when TrickNameTween has been
			// set.
			DOTween.To(
				() => FlipTxtCG.alpha,
				alpha => FlipTxtCG.alpha = alpha,
				0, 2);
		}
	}

	private void FlipFront()
	{
		SelfRotation(360, 0, 0);
	}

	private void FlipBack()
	{
		SelfRotation(-360, 0, 0);
	}

	private void FlipLeft()
	{
		SelfRotation(0, 0, 360);
	}

	private void FlipRight()
	{
		SelfRotation(0, 0, -360);
	}

	void Update()
	{
		if (photonView.isMine == false)
		{
			return;
		}

		// Update works only for the owner, while alive and airborne.
		if (playerHealthScript.isDead) return;

		if (Grounded)
		{
			return;
		}

		CheckInput();

		AddTricks();

		ConsumeTricks();
	}

	private void CheckInput()
	{
		// Cleared every frame, so a direction counts only on the frame it is detected.
		Direction = SwipeDirection.None;

		InputDirection? dir = inputDetector.DetectInputDirection();

		if (dir == InputDirection.Right)
		{
			Direction |= SwipeDirection.Right;
		}
		else if (dir == InputDirection.Left)
		{
			Direction |= SwipeDirection.Left;
		}
		else if (dir == InputDirection.Top)
		{
			Direction |= SwipeDirection.Up;
		}
		else if (dir == InputDirection.Bottom)
		{
			Direction |= SwipeDirection.Down;
		}
	}

	private void AddTricks()
	{
		if (isSwiping(SwipeDirection.Up))
		{
			// Example: with "up" and "left" already queued, a third swipe is dropped until a flip
			// finishes.
			if (ope.Count < 2)
			{
				ope.Add("up");
			}
		}

		if (isSwiping(SwipeDirection.Down))
		{
			if (ope.Count < 2)
			{
				ope.Add("down");
			}
		}

		if (isSwiping(SwipeDirection.Right))
		{
			if (ope.Count < 2)
			{
				ope.Add("right");
			}
		}

		if (isSwiping(SwipeDirection.Left))
		{
			if (ope.Count < 2)
			{
				ope.Add("left");
			}
		}	
	}

	private void ConsumeTricks()
	{
		// DO TRICKS
		for (int i = 0; i < ope.Count; i++)
		{
			if (ope[i] == "up")
			{
				FlipFront();
			}
			else if (ope[i] == "down")
			{
				FlipBack();
			}
			else if (ope[i] == "right")
			{
				FlipRight();
			}
			else if (ope[i] == "left")
			{
				FlipLeft();
			}
		}
	}

	public bool isSwiping(SwipeDirection dir)
	{
		// True only when every bit of dir is set in Direction.
		return (Direction & dir) == dir;
	}

	/// <summary>
	/// Mouse-based direction reading: remembers the press position and, on release, sets a
	/// horizontal and/or vertical flag for each axis whose drag exceeds its minimum.
	/// </summary>
	public void SwipeInput2()
	{
		Direction = SwipeDirection.None;

		if (Input.GetMouseButtonDown(0))
		{
			startPos = Input.mousePosition;
		}

		if (Input.GetMouseButtonUp(0))
		{
			// Example: press at (100,100), release at (300,120), minimums 50: delta is (-200,-20),
			// so only Right is set.
			Vector2 deltaSwipe = startPos - Input.mousePosition;

			if (Mathf.Abs(deltaSwipe.x) > minSwipeDistX)
			{
				Direction |= (deltaSwipe.x < 0) ? SwipeDirection.Right : SwipeDirection.Left;
			}
			if (Mathf.Abs(deltaSwipe.y) > minSwipeDistY)
			{
				Direction |= (deltaSwipe.y < 0) ? SwipeDirection.Up : SwipeDirection.Down;
			}
		}
	}
}
