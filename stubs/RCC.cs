// Stand-in for the car physics package (RCC_*): an arcade drive model on the engine's physics-lite.
// Keys (arrows/WASD, Space handbrake, Left Shift NOS) or the mobile buttons set the inputs; each fixed
// step turns them into the rigidbody's velocity along the car up to maxspeed, steering turns the car
// about y, grip bleeds off sideways speed (drifting while it stays large), wheels are grounded while the
// upright body rests on the ground or on a collider's top.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class RCC_Settings
{
    public enum ControllerType { Keyboard, Mobile }

    static RCC_Settings instance;

    static RCC_Settings()
    {
        Engine.Resetting += () => instance = null;
    }

    public static RCC_Settings Instance
    {
        get { return instance ?? (instance = new RCC_Settings()); }
    }

    public ControllerType controllerType = ControllerType.Keyboard;
    public bool useAccelerometerForSteering;
    public float UIButtonSensitivity = 3f;
}

public class RCC_CarControllerV3 : MonoBehaviour
{
    const float TorqueToAccel = 0.004f;   // m/s² per N·m of engine torque (fixed gearing)
    const float BrakeToDecel = 0.005f;    // m/s² per N·m of brake torque
    const float HandbrakeDecel = 8f;      // m/s²
    const float RollingDecel = 1.5f;      // m/s² with no pedal pressed
    const float SteerRate = 100f;         // degrees/s at full lock once above 5 m/s
    const float Grip = 6f;                // share of sideways speed lost per second
    const float HandbrakeGrip = 1.5f;
    const float DriftSpeed = 4f;          // m/s of sideways speed that counts as a drift
    const float NoSConsumption = 25f;     // NoS units per second of boost

    public bool canControl = true;
    public bool engineRunning = true;
    public bool useDamage = true;
    public float maxspeed = 220f;         // km/h
    public float engineTorque = 1500f;
    public float brakeTorque = 2000f;
    public bool useNOS = true;
    public float NoS = 100f;              // 0..100
    public float NosRegenerationSpeed = 2f; // NoS units per second while not boosting

    public float gasInput, brakeInput, steerInput, handbrakeInput, boostInput;
    public bool driftingNow;
    public RCC_WheelCollider FrontLeftWheelCollider, FrontRightWheelCollider, RearLeftWheelCollider, RearRightWheelCollider;

    Rigidbody rigid;
    bool grounded;

    /// <summary>Speed in km/h.</summary>
    public float speed
    {
        get { return rigid ? rigid.velocity.magnitude * 3.6f : 0f; }
    }

    public bool isGrounded
    {
        get { return grounded; }
    }

    void Awake()
    {
        rigid = GetComponent<Rigidbody>();
        if (FrontLeftWheelCollider == null)
            FrontLeftWheelCollider = Wheel("FrontLeftWheel", new Vector3(-0.8f, 0, 1.3f));
        if (FrontRightWheelCollider == null)
            FrontRightWheelCollider = Wheel("FrontRightWheel", new Vector3(0.8f, 0, 1.3f));
        if (RearLeftWheelCollider == null)
            RearLeftWheelCollider = Wheel("RearLeftWheel", new Vector3(-0.8f, 0, -1.3f));
        if (RearRightWheelCollider == null)
            RearRightWheelCollider = Wheel("RearRightWheel", new Vector3(0.8f, 0, -1.3f));
    }

    RCC_WheelCollider Wheel(string name, Vector3 localPos)
    {
        var go = new GameObject(name);
        go.transform.SetParent(transform, false);
        go.transform.localPosition = localPos;
        RCC_WheelCollider w = go.AddComponent<RCC_WheelCollider>();
        w.carController = this;
        return w;
    }

    void Start()
    {
        grounded = CheckGrounded();
    }

    public void StartEngine()
    {
        engineRunning = true;
    }

    public void KillEngine()
    {
        engineRunning = false;
    }

    public void KillOrStartEngine()
    {
        engineRunning = !engineRunning;
    }

    /// <summary>Puts the car upright where it is, heading kept, at rest.</summary>
    public void ResetCarPosAndRot()
    {
        transform.rotation = Quaternion.Euler(0, transform.eulerAngles.y, 0);
        if (rigid)
        {
            rigid.velocity = Vector3.zero;
            rigid.angularVelocity = Vector3.zero;
        }
    }

    void ReadInputs()
    {
        if (RCC_Settings.Instance.controllerType == RCC_Settings.ControllerType.Mobile)
        {
            RCC_MobileButtons m = RCC_MobileButtons.current;
            gasInput = RCC_UIController.Value(m ? m.gasButton : null);
            brakeInput = RCC_UIController.Value(m ? m.brakeButton : null);
            steerInput = RCC_UIController.Value(m ? m.rightButton : null) - RCC_UIController.Value(m ? m.leftButton : null);
            handbrakeInput = RCC_UIController.Value(m ? m.handbrakeButton : null);
            boostInput = RCC_UIController.Value(m ? m.NOSButton : null);
            return;
        }
        gasInput = Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) ? 1f : 0f;
        brakeInput = Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S) ? 1f : 0f;
        steerInput = (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D) ? 1f : 0f) - (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) ? 1f : 0f);
        handbrakeInput = Input.GetKey(KeyCode.Space) ? 1f : 0f;
        boostInput = Input.GetKey(KeyCode.LeftShift) ? 1f : 0f;
    }

    void FixedUpdate()
    {
        if (canControl)
            ReadInputs();
        grounded = CheckGrounded();
        float dt = Time.fixedDeltaTime;
        float gas = engineRunning ? Mathf.Clamp01(gasInput) : 0f;
        bool boosting = useNOS && engineRunning && boostInput > 0.5f && gas > 0f && NoS > 0f;
        NoS = boosting ? Mathf.Max(0f, NoS - NoSConsumption * dt) : Mathf.Min(100f, NoS + NosRegenerationSpeed * dt);
        if (!rigid || rigid.isKinematic || !grounded)
        {
            driftingNow = false;
            return;
        }
        Vector3 v = rigid.velocity;
        Vector3 fwd = transform.forward;
        fwd.y = 0;
        fwd = fwd.sqrMagnitude > 1e-6f ? fwd.normalized : Vector3.forward;
        var right = new Vector3(fwd.z, 0, -fwd.x);
        float fs = Vector3.Dot(v, fwd), ss = Vector3.Dot(v, right);

        float max = maxspeed / 3.6f * (boosting ? 1.25f : 1f);
        float accel = engineTorque * TorqueToAccel * (boosting ? 2f : 1f);
        float brake = Mathf.Clamp01(brakeInput), handbrake = Mathf.Clamp01(handbrakeInput);
        if (gas > 0f && fs < max)
            fs = Mathf.Min(max, fs + accel * gas * dt);
        if (brake > 0f)
        {
            // Braking slows the car; held at a standstill with the engine on and control, it reverses.
            if (fs > 0.5f || !engineRunning || !canControl)
                fs = Toward(fs, 0f, brakeTorque * BrakeToDecel * brake * dt);
            else
                fs = Mathf.Max(-max * 0.25f, fs - accel * brake * dt);
        }
        if (handbrake > 0f)
            fs = Toward(fs, 0f, HandbrakeDecel * handbrake * dt);
        if (gas <= 0f && brake <= 0f)
            fs = Toward(fs, 0f, RollingDecel * dt);

        float yaw = Mathf.Clamp(steerInput, -1f, 1f) * SteerRate * Mathf.Clamp01(Mathf.Abs(fs) / 5f) * Mathf.Sign(fs) * dt;
        if (yaw != 0f)
            transform.rotation = Quaternion.Euler(0, yaw, 0) * transform.rotation;
        ss *= Mathf.Max(0f, 1f - (handbrake > 0.1f ? HandbrakeGrip : Grip) * dt);
        driftingNow = Mathf.Abs(ss) > DriftSpeed;
        rigid.velocity = fwd * fs + right * ss + Vector3.up * v.y;
    }

    static float Toward(float value, float target, float step)
    {
        return Mathf.Abs(target - value) <= step ? target : value + Mathf.Sign(target - value) * step;
    }

    /// <summary>True while the car is upright and its lowest collider rests on the ground (y = 0) or on
    /// the top of another solid collider under its footprint.</summary>
    bool CheckGrounded()
    {
        if (transform.up.y < 0.3f)
            return false;
        const float tolerance = 0.1f;
        Collider[] own = GetComponentsInChildren<Collider>();
        Vector3 min = transform.position, max = min;
        bool any = false;
        foreach (Collider c in own)
            if (c.enabled && !c.isTrigger)
            {
                Bounds b = c.bounds;
                min = any ? Vector3.Min(min, b.min) : b.min;
                max = any ? Vector3.Max(max, b.max) : b.max;
                any = true;
            }
        if (min.y <= tolerance)
            return true;
        foreach (Collider c in FindObjectsOfType<Collider>())
        {
            if (!c.enabled || c.isTrigger || Array.IndexOf(own, c) >= 0)
                continue;
            Bounds b = c.bounds;
            if (b.min.x <= max.x && b.max.x >= min.x && b.min.z <= max.z && b.max.z >= min.z && Mathf.Abs(b.max.y - min.y) <= tolerance)
                return true;
        }
        return false;
    }
}

/// <summary>A wheel of the car: grounded while its car's body rests on something.</summary>
public class RCC_WheelCollider : MonoBehaviour
{
    public RCC_CarControllerV3 carController;

    public bool isGrounded
    {
        get
        {
            if (carController == null)
                carController = GetComponentInParent<RCC_CarControllerV3>();
            return carController != null && carController.isGrounded;
        }
    }
}

/// <summary>The dashboard's readings of the player's car (the controllable one).</summary>
public class RCC_DashboardInputs : MonoBehaviour
{
    public RCC_CarControllerV3 currentCarController;
    public float KMH;

    void Update()
    {
        if (currentCarController == null || !currentCarController.enabled || !currentCarController.canControl)
        {
            RCC_CarControllerV3 pick = null;
            foreach (RCC_CarControllerV3 c in FindObjectsOfType<RCC_CarControllerV3>())
                if (c.enabled && (pick == null || (c.canControl && !pick.canControl)))
                    pick = c;
            if (pick != null)
                currentCarController = pick;
        }
        KMH = currentCarController != null ? currentCarController.speed : 0f;
    }
}

/// <summary>A mobile control button (gas, brake, left, right, handbrake, NOS): its input rises while it
/// is pressed, at RCC_Settings.UIButtonSensitivity per second, and falls back when released.</summary>
public class RCC_UIController : MonoBehaviour
{
    public bool pressing;
    public float input;

    public void OnPointerDown(PointerEventData eventData)
    {
        pressing = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pressing = false;
    }

    void Update()
    {
        float rate = Mathf.Max(0.1f, RCC_Settings.Instance.UIButtonSensitivity) * Time.deltaTime;
        input = Mathf.Clamp01(input + (pressing ? rate : -rate * 2f));
    }

    internal static float Value(RCC_UIController b)
    {
        return b != null && b.enabled && b.gameObject.activeInHierarchy ? b.input : 0f;
    }
}

/// <summary>The mobile controller canvas: the buttons the car reads when the controller type is Mobile.</summary>
public class RCC_MobileButtons : MonoBehaviour
{
    public RCC_UIController gasButton, brakeButton, leftButton, rightButton, handbrakeButton, NOSButton;
    static RCC_MobileButtons last;

    internal static RCC_MobileButtons current
    {
        get { return last != null && last.gameObject.activeInHierarchy ? last : (last = FindObjectOfType<RCC_MobileButtons>()); }
    }
}
