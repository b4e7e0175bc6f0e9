/*
 * Watches the local car's rigidbody and slides a stuck panel in when the car has stayed nearly
 * still for TempsArret seconds while the player can control it, and out again once it moves. The
 * car comes from SetCar, which InitPhotonPlayer calls for its own car; ReplaceCarAndHideInterface
 * resets the car and hides the panel.
 */
using UnityEngine;
using DG.Tweening;

public class IsVehicleMoving : MonoBehaviour {

    private const int noMovementFrames = 3;
    public bool isMoving;

    public Rigidbody objectTransfom;

    public CanvasGroup StuckInterface;
    private bool IsInterfaceVisible;

    public bool IsMoving {
        get { return isMoving; }
    }
    bool Inited;
    public float speed;
    float OldSpeed;
    public RCC_CarControllerV3 CarScript;

    public void Start() {
    }

    private void InitSnapshot() {
        for (int i = 0; i < previousLocations.Length; i++) {
            previousLocations[i] = objectTransfom.velocity.sqrMagnitude;
        }
    }

    public float timer;
    public float noMovementThreshold = 0.1f;
    public float[] previousLocations = new float[noMovementFrames];
    public float TempsArret = 5f;
    
    private void Update() {
        // Nothing is checked until SetCar assigns a rigidbody.
        if (objectTransfom == null)
            return;
        
            speed = objectTransfom.velocity.sqrMagnitude;
            // Compares squared speed, so the 0.1 threshold means about 0.32 units per second.
            if (objectTransfom.velocity.sqrMagnitude > noMovementThreshold) {
                // moving
                timer = 0;
                isMoving = true;
                HideStuckInterface();
            } else {
                // not moviing
                timer += Time.deltaTime;
                // With the default of 5, the panel shows after five straight seconds below the
                // threshold; while the car cannot be controlled the timer restarts instead.
                if (timer > TempsArret) {
                    if (CarScript) {
                        if (!CarScript.canControl) {
                            timer = 0;
                            return;
                        }
                    }
                    isMoving = false;
                    ShowStuckInterface();
                }
            }
    }

    public void SetCar() {
       // Takes the first car controller found in the scene and leaves the rigidbody as it was.
       CarScript = FindObjectOfType<RCC_CarControllerV3>();
    }
    public void SetCar(Rigidbody carRigid, RCC_CarControllerV3 cs) {
        objectTransfom = carRigid;
        CarScript = cs;
    }
    private void CheckMovement() {
        if (objectTransfom == null)
            return;
        if (!Inited) {
            Inited = true;
            InitSnapshot();
        } else {
            for (int i = 0; i < previousLocations.Length - 1; i++) {
                previousLocations[i] = previousLocations[i + 1];
            }
            speed = objectTransfom.velocity.sqrMagnitude;
            previousLocations[previousLocations.Length - 1] = speed;


            for (int i = 0; i < previousLocations.Length - 1; i++) {
                if (Mathf.Abs(previousLocations[i] - previousLocations[i + 1]) >= noMovementThreshold) {
                    isMoving = true;
                    HideStuckInterface();
                } else {
                    if (CarScript.canControl) {
                        isMoving = false;
                        ShowStuckInterface();
                        break;
                    }
                }
            }
        }
    }

    private void OnDestroy() {
        CancelInvoke("checkMovement");
    }

    public void ShowStuckInterface() {
        if (!IsInterfaceVisible && CarScript.canControl) {
            // Slides the panel to x 550 over one second; the visible flag is set only once that
            // tween finishes.
            StuckInterface.transform.DOLocalMoveX(550, 1f).OnComplete( () => { IsInterfaceVisible = true; } );
            
        }
    }
    public void HideStuckInterface() {
        if (IsInterfaceVisible) {
            // The flag drops at once and the timer restarts, so a new stop must last the full
            // delay again.
            timer = 0;
            IsInterfaceVisible = false;
            StuckInterface.transform.DOLocalMoveX(1000, 1f).OnComplete( () => { IsInterfaceVisible = false; } );
            
        }
    }

    public void ReplaceCarAndHideInterface() {
        if (CarScript) {
            CarScript.ResetCarPosAndRot();
        }
        // Hides the panel even when no car is set.
        HideStuckInterface();
    }
}
