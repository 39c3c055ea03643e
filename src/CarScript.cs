/*
 * Drivable car used through the vehicle interface. Entering shows the driver mesh, plays the start
 * clip and unmutes the engine loop a second later; joystick input turns the car and pushes its
 * rigidbody. Each frame, Update derives an engine RPM from speed, picks a gear and sets the engine
 * pitch. Hits on objects tagged "indestructible" add to dmg, and the car is destroyed only while
 * someone is inside; isDead reports true once dmg reaches LIFE.
 */
using UnityEngine;
using System.Collections;

public class CarScript : MonoBehaviour, VehicleInterface {

    public VehicleController VC;
    public SkinnedMeshRenderer GoatDriver;

    /// <summary>
    /// Number of qualifying hits before the car is destroyed; killObject also sets dmg to this
    /// value so isDead turns true.
    /// </summary>
    private int LIFE = 5;

    private bool inCar;
    private int dmg;

    private float lastClick;

    private float MaxEngineRPM = 3000.0f;
    private float MinEngineRPM = 1000.0f;

    public float SpeedForce = 1f;

    public AudioClip startEngine;
    public AudioClip engineSound;

    int CurrentGear;
    float EngineRPM = 0.0f;
    public float MaxSquareVelocity = 400;
    public float[] GearRatio;
    public AudioClip carExplosion;

    public Transform CameraPosition;
    public Transform LookPosition;
    public Transform ShortPosition;
    private bool isInside;
    void Start () {
        if (GoatDriver != null)
            GoatDriver.enabled = false;
        inCar = false;
        rigidbody.velocity = Vector3.zero;
        lastClick = Time.time;
        audio.mute = true;
    }

    public void ride() {
        if (GoatDriver != null)
            GoatDriver.enabled = true;
        PointController.GetInstance().ride(PointController.pointsCollect.car);
    }

    public void exitRide() {
        if (GoatDriver != null)
            GoatDriver.enabled = false;
        PointController.GetInstance().exitRide();
    }
	
    void Update () {
        // RPM is speed times the current gear ratio, so GearRatio needs at least one entry;
        // CurrentGear starts at 0.
        EngineRPM = (rigidbody.velocity.magnitude) * GearRatio[CurrentGear];
        ShiftGears();
        // Pitch runs from 1 at standstill to a cap of 2; for example, 1500 RPM gives 1500/3000 + 1
        // = 1.5.
        audio.pitch = Mathf.Abs(EngineRPM / MaxEngineRPM) + 1.0f;
        if(audio.pitch > 2.0f) {
            audio.pitch = 2.0f;
        }
    }

    /// <summary>
    /// At or above the maximum RPM, it scans up from the lowest gear for the first ratio where half
    /// the speed times the ratio stays below the maximum. At or below the minimum, it scans down
    /// from the highest gear for the first ratio above the minimum. If no gear qualifies, the
    /// current gear is kept.
    /// </summary>
    void ShiftGears() {
        int AppropriateGear;
        if (EngineRPM >= MaxEngineRPM) {
            AppropriateGear = CurrentGear;
            for (int i = 0; i < GearRatio.Length; i ++)
            {
                if((rigidbody.velocity.magnitude/2)*GearRatio[i] < MaxEngineRPM)
                {
                    AppropriateGear = i;
                    break;
                }
            }
            CurrentGear = AppropriateGear;
        }

        if (EngineRPM <= MinEngineRPM) {
            AppropriateGear = CurrentGear;
            for (int j = GearRatio.Length-1; j >= 0; j--)
            {
                if((rigidbody.velocity.magnitude/2)*GearRatio[j] > MinEngineRPM )
                {
                    AppropriateGear = j;
                    break;
                }
            }
            CurrentGear = AppropriateGear;
        }
    }

    private IEnumerator startEngineNow() {
        // The engine loop unmutes only if the player is still in the car one second after
        // entering; leaving sooner keeps it muted.
        yield return new WaitForSeconds(1);
            if (inCar)
                audio.mute = false;
    }

    void OnCollisionEnter(Collision col) {
        if (col.transform.tag == "indestructible") {
            dmg++;

            // Hits taken while nobody is inside still add to dmg, so a car with enough stored hits
            // explodes on its first hit after someone enters.
            if (dmg >= LIFE && inCar) {
                NGUITools.PlaySound(carExplosion);
                PointController.GetInstance().showText("boom!");
                VC.destroyObject();
                exitObject();
                killObject();
            }
        }
    }
    /// <summary>
    /// Marks the car as dead for isDead and takes the player out.
    /// </summary>
    public void killObject() {
        dmg = LIFE;

        exitObject();
    }

    public void enterObject() {
        ride();

        NGUITools.PlaySound(startEngine);
        StartCoroutine(startEngineNow());
        // The coroutine first checks inCar a second later, so setting the flag after starting it
        // is enough.
        inCar = true;

    }

    public void exitObject() {
        audio.mute = true;

        exitRide();
        inCar = false;
    }

    public void controllVehicleMain(Vector2 mainJoystick) {
        transform.Rotate(0, mainJoystick.x, 0);
        // Force is added only while squared speed is under MaxSquareVelocity; 400 means 20 units
        // per second. The x input turns the car by that many degrees per call.
        if (rigidbody.velocity.sqrMagnitude < MaxSquareVelocity)
            rigidbody.AddForce (transform.forward * 100 * mainJoystick.y * SpeedForce, ForceMode.Acceleration);
    }
    public void controllVehicleThrottle(Vector2 throttle) {
    }

    public Vector3 getCameraPosition() {
        return CameraPosition.position;
    }

    public Vector3 getLookPosition() {
        return LookPosition.position;
    }

    public Vector3 getShortPosition() {
        return ShortPosition.position;
    }

    public Transform getCamera() {
        return CameraPosition;
    }

    public Transform getLook() {
        return LookPosition;
    }

    public Transform getShort() {
        return ShortPosition;
    }

    public bool getInside() {
        return isInside;
    }

    public void setInside(bool isIn) {
        isInside = isIn;
    }

    public void shoot() {

    }

    public Transform getPosition() {
        return transform;
    }

    public bool isDead() {
        if (dmg>=LIFE)
            return true;
        return false;
    }

    public PointController.pointsCollect getType() {
        return PointController.pointsCollect.car;
    }
}
