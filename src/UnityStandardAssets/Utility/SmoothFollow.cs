/*
 * Keeps a camera behind a target in LateUpdate, damping its yaw and height, and sets the field of
 * view from the car speed read from RCC_DashboardInputs. A child pivot carries random shake that
 * grows with speed, plus a collision offset that eases back to rest. Public methods change
 * distance, height and damping for in-air, zoom, wreck and R-key modes. A rotationDamping of 0
 * freezes the yaw, so the camera stops turning with the target.
 */
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class SmoothFollow : MonoBehaviour
    {
        [SerializeField] public Transform target;
        [SerializeField] float distance = 5.0f;
        [SerializeField] float height = 2.0f;
        [SerializeField] float rotationDamping;
        [SerializeField] float heightDamping;

        Camera cam;
        public GameObject pivot;

        float tiltAngle = 0;

        float speed = 0f;

        private float index = 0f;

        public float targetFieldOfView = 60;

        public float minimumFOV = 55;
        public float maximumFOV = 70;

        public float maximumTilt = 15;
        public float maxShakeAmount = 0.01f;

        Vector3 localVector;

        Vector3 collisionPos;
        Quaternion collisionRot;

        /// <summary>
        /// Found in Start and read every Update, so an RCC_DashboardInputs object must exist in the
        /// scene.
        /// </summary>
        RCC_DashboardInputs CarValues;

        Vector3 defaultTargetPos;



        bool NoRotateDamping;
        public float MinDistance = 2.0f;
        public float OriginalDistance = 5.0f;
        public float OriginalHeight = 2.0f;
        float defaultDistance;

        float ZoomTime = 1.0f;

        float UnZoomTime = 2.0f;

        float DefaultRotateDamping = 5.0f;

        private float DefaultHeightDamping = 1.5f; 

        public void SetCarcassCam(bool v)
        {
            if (v == true)
            {
                rotationDamping = 0.0f;
                heightDamping = 0.0f;
            }
            else
            {
                rotationDamping = DefaultRotateDamping;
                heightDamping = DefaultHeightDamping;
            }
        }

        void Awake()
        {
            cam = GetComponentInChildren<Camera>();
            // Copies the inspector distance and height into the public Original fields, replacing
            // their set values, so Unzoom returns to the starting distance.
            OriginalDistance = distance;
            OriginalHeight = height;
            defaultDistance = distance;
        }

        public void SetPlayerCar(Transform t)
        {
            // The camera follows the car's "CarCamTarget" child rather than the car root. The two
            // resets that follow restore the default damping and distance.
            target = Tools3WG.FindChildFromGameObject(t.gameObject, "CarCamTarget").transform;
            FindObjectOfType<WarpEffect>().StartSpeedParticle();
            SetCarcassCam(false);
            SetCamInAir(false);
        }

        void Start()
        {
            CarValues = FindObjectOfType<RCC_DashboardInputs>();

        }

        public void RotationDampingSwitcher()
        {
            if (!NoRotateDamping)
            {
                NoRotateDamping = true;
                // The default damping is kept, so SetCarcassCam(false) and SetCamInAir(false)
                // still restore it.
                rotationDamping = 0;
                // Saves the current distance so that the second press restores it.
                defaultDistance = distance;
            }
            else
            {
                distance = defaultDistance;
                rotationDamping = DefaultRotateDamping;
                NoRotateDamping = false;
                rotationDamping = DefaultRotateDamping;
            }
        }

        public void SetCamInAir(bool activate)
        {
            if (activate)
            {
                rotationDamping = 0;
                // Leaving the air restores OriginalDistance, the starting distance, rather than
                // the 10 set here.
                defaultDistance = OriginalDistance;
                distance = 10.0f;
            }
            else
            {
                distance = defaultDistance;
                rotationDamping = DefaultRotateDamping;
            }
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.R))
            { RotationDampingSwitcher(); }

            // The speed stored here is used in LateUpdate for both the field of view and the
            // shake.
            speed = CarValues.KMH;

            // While positive, index falls by 5 per second; it drives the cosine term of the field
            // of view.
            if (index > 0f)
                index -= Time.deltaTime * 5f;


            // Applies the value computed in the previous LateUpdate, so the field of view lags by
            // one frame.
            cam.fieldOfView = targetFieldOfView;
        }

        void LateUpdate()
        {
            if (!target) return;
            // The base field of view runs from minimumFOV to maximumFOV between 0 and 150 km/h,
            // and Lerp clamps above that. For example, 75 km/h gives 62.5, plus 5·cos(0) = 5 gives
            // 67.5, and the camera eases toward it at 10 × deltaTime.
            targetFieldOfView = Mathf.Lerp(cam.fieldOfView, Mathf.Lerp(minimumFOV, maximumFOV, speed / 150f) + 5 * Mathf.Cos(1f * index), Time.deltaTime * 10f);


            float wantedRotationAngle = target.eulerAngles.y;
            float wantedHeight = target.position.y + height;

            float currentRotationAngle = transform.eulerAngles.y;
            float currentHeight = transform.position.y;

            // With damping 5 at 60 fps the angle closes about 8% of the gap each frame, while
            // damping 0 leaves it unchanged.
            currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);


            currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);

            Quaternion currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);

            transform.position = target.position;

            // Places the camera distance units behind the target along the damped yaw. Its height
            // is then replaced by the damped height.
            transform.position -= currentRotation * Vector3.forward * distance;
            transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);

            transform.LookAt(target);

            // The shake target grows with speed: at 100 km/h and 0.01 it reaches about one unit,
            // halved on x, and the pivot only eases toward it.
            pivot.transform.localPosition = Vector3.Lerp(pivot.transform.localPosition, new Vector3(Random.insideUnitSphere.x / 2f, Random.insideUnitSphere.y, Random.insideUnitSphere.z) * speed * maxShakeAmount, Time.deltaTime * 1f);

            // Collision offsets decay back to rest at 5 × deltaTime per frame.
            collisionPos = Vector3.Lerp(collisionPos, Vector3.zero, Time.deltaTime * 5f);
            collisionRot = Quaternion.Lerp(collisionRot, Quaternion.identity, Time.deltaTime * 5f);

            pivot.transform.localPosition = Vector3.Lerp(pivot.transform.localPosition, collisionPos, Time.deltaTime * 5f);
            pivot.transform.localRotation = Quaternion.Lerp(pivot.transform.localRotation, collisionRot, Time.deltaTime * 5f);
        }

        public void HighShakeMoment()
        {
            maxShakeAmount = 0.5f;
            // Invoke finds the method by its name string, so renaming StopHighShake stops the
            // reset. The reset sets 0.01 rather than the earlier value.
            Invoke("StopHighShake", 0.5f);
        }

        public void StopHighShake()
        {
            maxShakeAmount = 0.01f;
        }

        public void ChangeDistance(float dist)
        {
            distance = dist;
        }

        public void ChangeHeight(float ht)
        {
            height = ht;
        }

        public void Zoom()
        {
            // DOTween moves distance to MinDistance over ZoomTime seconds, and Unzoom moves it
            // back to OriginalDistance over UnZoomTime.
            DG.Tweening.DOTween.To(() => distance, x => distance = x, MinDistance, ZoomTime);
        }

        public void Unzoom()
        {
            DG.Tweening.DOTween.To(() => distance, x => distance = x, OriginalDistance, UnZoomTime);
        }
    }
}
