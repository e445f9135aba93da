/*
 * Flies a rigidbody aircraft each physics step from player input. Move reads the input, moves
 * engine RPM toward a target, detects wheel contact and works out pitch, roll and forward speed.
 * It then applies thrust, lift, drag, wind and stabilization forces, adds torques in the air or
 * wheel torque and steering on the ground, and passes the resulting state to PlaneVisuals.
 * InitalizePlane must run first, because it fetches the Rigidbody, copies tuning values from
 * planeProperties and sets up the per-wheel state. Wheel contacts and a downward raycast track
 * whether the plane is over an Airport or Ground surface; that drives the landing flags, the
 * touchdown star rating and the current airport saved to the game status. Any collision ends the
 * level as a crash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaneEngine : MonoBehaviour
{
    [SerializeField] PlaneProperties planeProperties;
    [SerializeField] CameraProperties cameraProperties;
    /// <summary>
    /// Each entry pairs a WheelCollider with its position and its motor, steering and inverse
    /// flags; indices line up with wheelsOnGround and with planeVisuals.tireSmoke.
    /// </summary>
    [SerializeField] AxleInfo[] wheels;
    /// <summary>
    /// Its local position replaces the rigidbody's centre of mass in InitalizePlane.
    /// </summary>
    [SerializeField] Transform centerOfMass;
    /// <summary>
    /// Used only as the origin of the drag debug lines.
    /// </summary>
    [SerializeField] Transform centerOfFriction;

    /// <summary>
    /// Tag of the surface last classified under the plane; empty until the first raycast hit, and
    /// its Airport/Ground transitions set currentlyLanding.
    /// </summary>
    private string currentTag = string.Empty;

    /// <summary>
    /// Rebuilt from the input every Move; CalculateTorque writes the autolevel angles into its
    /// rotation fields before it reaches UpdateVisuals.
    /// </summary>
    InputProperties inputForVisuals;
    PlaneVisuals planeVisuals;

    DrivingPhase drivingPhase;

    Rigidbody rb;
    Vector3 pauseVelocity;
    /// <summary>
    /// Weight as a downward vector (gravity times mass); its negation is an upward push equal to
    /// the weight.
    /// </summary>
    Vector3 maxStabilizationForce;

    float enginePower, wheelPower;
    float accelerationInput;
    /// <summary>
    /// speedReductionFactor stays within [0.1, 1]; forceReductionFactor is twice that, capped at 1.
    /// </summary>
    float pitchInput, speedReductionFactor, forceReductionFactor;
    float rotX, rotY, rotZ;
    float rollInput, yawInput;

    float forwardSpeed;
    float bankedTurnAmount;
    float bankedTurnEffect;

    float maxWheelPower;
    float brakePower;
    float maxEnginePower;
    float liftCoef;
    float rotationXPower, rotationYPower, rotationZPower;
    float minSpeed;

    /// <summary>
    /// Inputs from the previous airborne frame, compared with the current ones to detect a stick
    /// being eased back toward zero.
    /// </summary>
    float oldRollInput;
    float oldPitchInput;

    Vector3 oldtorque;

    float RPM;
    float targetRPM;
    float power;
    float rollPower, targetRollPower;
    float rpmChangeSpeed;
    float currentMaxSteerAngle;
    float accelerationSpeed;
    float stallSpeed;
    float cruiseSpeed;
    float steerPercentage;
    float landingGearDrag;
    float maxAltitudeScale;
    float maxSteerAngle;

    /// <summary>
    /// Whole units of raycast distance to the surface below, truncated.
    /// </summary>
    int groundAltitude;
    bool landDrive;
    bool leveled;
    public bool currentlyLanding;

    bool engineOn;
    bool lightsOn;
    bool seatBeltOn;
    bool oneWheelGrounded;
    bool allWheelsGrounded;
    bool brakeInput;
    bool landingGearOn;
    bool maxAltitudeReached;
    /// <summary>
    /// Per-wheel contact flag that starts true, so tire smoke needs a wheel to leave an Airport
    /// surface and touch it again.
    /// </summary>
    bool[] wheelsOnGround;
    /// <summary>
    /// Raw ray distance when the surface below is tagged Airport, otherwise 1000.
    /// </summary>
    float raycastAltitudeDistance;

    float topSpeed;

    bool brakeSoundPlay;

    int windSpeed;
    Vector3 windDirection;

    bool oldLandingStatus;

    const float engineDamage = 0.1f;
    /// <summary>
    /// Multiplies raw altitude and vertical speed for display and for the force thresholds.
    /// </summary>
    public const float heightScale = 3f;

    /// <summary>
    /// Speeds are reported as raw velocity times 10 times 3.6, so 1 unit/s reads as 36.
    /// </summary>
    const float planeScaleToRealPlane = 10f;
    /// <summary>
    /// Also serves as the 30 km/h horizontal-speed threshold for the air-brake sound.
    /// </summary>
    const float planeScaleToGround = 30f;

    public const float minRPM = 1000f;
    public const float maxRPM = 6000f;
    const float engineDecreaseSpeed = 100f;
    const float autolevelAmount = 1f;
    const float minSteerAngle = 10f;

    const float horizontalDragCoef = 1.7f;
    const float verticalDragCoef = 0.1f;
    const float verticalDownDragCoef = 1.7f;
    const float airBrakesEffect = 1f;

    /// <summary>
    /// Largest nose-up pitch and bank, in degrees, reached at full input; smaller inputs scale
    /// these limits.
    /// </summary>
    const float xLimitationAngle = 40f;
    const float zLimitationAngle = 35f;

    const float landDrivingFriction = 0.1f;
    const float maxSteerSpeed = 100f;

    /// <summary>
    /// Clamp for the magnitude of pitchPower in CalculateLinearForces.
    /// </summary>
    const float maxLiftPower = 4500f;
    const float powerIncreaseWhileSteering = 5f;
    const float engineStartSpeed = 20f;

    /// <summary>
    /// GetVerticalScalefactor returns 1 below the first altitude and its maximum above the second.
    /// </summary>
    const float minAltitudeForScale = 200f;
    const float maxAltitudeForScale = 1000f;

    /// <summary>
    /// Reached as PlaneEngine.liniarWindForce inside CalculateLinearForces, where a local of the
    /// same name hides it.
    /// </summary>
    const float liniarWindForce = 2.5f;


    public void InitalizePlane(PlaneVisuals planeVisuals, UpgradeVisual upgradeVisual, float RPM, bool landingGear, float topSpeed, int damageSide)
    {
        this.planeVisuals = planeVisuals;
        this.damageSide = damageSide;
        this.planeVisuals.Initialize(upgradeVisual, minRPM, maxRPM, landingGear);

        rb = GetComponent<Rigidbody>();
        rb.centerOfMass = centerOfMass.localPosition;
        wheelsOnGround = new bool[wheels.Length];
        for (int i = 0; i < wheels.Length; i++)
        {
            // Wheels start with no brake and only a token motor torque; LandDrive overwrites both
            // once a wheel has ground contact.
            wheels[i].collider.motorTorque = 0.001f;
            wheels[i].collider.brakeTorque = 0;

            wheelsOnGround[i] = true;
            this.planeVisuals.SetColliders(wheels[i]);
        }

        bankedTurnEffect = planeProperties.bankedTurnEffect;
        maxEnginePower = planeProperties.maxEnginePower;
        liftCoef = planeProperties.liftCoef;
        rotationXPower = planeProperties.rotationXPower;
        rotationYPower = planeProperties.rotationYPower;
        rotationZPower = planeProperties.rotationZPower;
        // Seeded with the spawn heading so GetRotationY is valid before the first Move.
        rotY = transform.rotation.eulerAngles.y;
        maxWheelPower = planeProperties.maxWheelPower;
        brakePower = planeProperties.maxBrakePower;
        accelerationSpeed = planeProperties.accelerationSpeed;
        stallSpeed = planeProperties.stallSpeed;
        cruiseSpeed = planeProperties.cruiseSpeed;
        landingGearDrag = planeProperties.landingGearDrag;
        maxSteerAngle = planeProperties.maxSteerAngle;

        this.RPM = RPM;

        // Caps GetVerticalScalefactor at 30 / 2 = 15.
        maxAltitudeScale = planeScaleToGround;

        maxStabilizationForce = Physics.gravity * rb.mass;
        // speedReductionFactor reaches zero at this scaled speed; for example, topSpeed 300
        // becomes 360.
        this.topSpeed = topSpeed * 1.2f;


        // true only for the Simulation control type outside multiplayer.
        if(Singleton<GameManager>.Instance.SettingsManager.SelectedControlType == GeneralControlType.Simulation && !GameManager.multiplayer)
        {
            simulation = true;
        }
        else
        {
            simulation = false;
        }

    }

    /// <summary>
    /// Per-step entry point, and the order of the calls matters: ApplyInput runs before
    /// CheckIfGrounded and CalculateForwardSpeed, so it sees last step's wheel contact and forward
    /// speed.
    /// </summary>
    public void Move(InputProperties input)
    {
        inputForVisuals = new InputProperties(input);

        ApplyInput(input);
        CheckIfGrounded();
        CalculateRollAndPitchAngles();
        CalculateForwardSpeed();

        CaluclateAerodynamicEffect();

        // Both branches apply the same forces; only the rigidbody drag differs, zero in the air
        // and landDrivingFriction while driving on the ground.
        if (!landDrive)
        {
            CalculateLinearForces();
            rb.drag = 0;
        }
        else
        {
            CalculateLinearForces();
            rb.drag = landDrivingFriction;
        }

        CalculateTorque();
        LandDrive();
        CheckAltitude();

        planeVisuals.UpdateVisuals(inputForVisuals, RPM, landingGearOn, landDrive, GetAltitide(), GetForwardSpeed(), damageSide);

    }

    /// <summary>
    /// Turns raw input into engine RPM, power, scaled control inputs and a steering limit.
    /// </summary>
    private void ApplyInput(InputProperties input)
    {
        engineOn = input.engineOn;

        lightsOn = input.lightsOn;

        seatBeltOn = input.seatBeltOn;

        brakeInput = input.brake;

        accelerationInput = input.accelerationPercent;

        // Dead zone: throttle below 0.11 counts as idle.
        if (accelerationInput < 0.11f)
            accelerationInput = 0;

        if (input.engineOn)
        {

            if (accelerationInput > 0)
            {
                // Throttle 0.5 gives 1000 + 3000 = 4000; full throttle gives 7000, so power = RPM
                // / 7000 tops out at 1.
                targetRPM = minRPM + maxRPM * accelerationInput;

            }
            else
            {
                targetRPM = minRPM;
            }
        }
        else
        {
            targetRPM = 0;
        }

        // rpmChangeSpeed is a divisor: RPM moves by maxRPM / rpmChangeSpeed per second, so a
        // larger value means slower change; engineDecreaseSpeed 100 gives 60 RPM/s.
        if (RPM > targetRPM)
        {
            if (!brakeInput)
            {
                rpmChangeSpeed = engineDecreaseSpeed;
            }
            else
            {
                // Braking divisor grows with RPM: at 6000 RPM it is 3 * brakePower. Dividing it by
                // 5 in the air makes RPM change five times faster there.
                rpmChangeSpeed = brakePower + 2 * (RPM / maxRPM * brakePower);
                if (!oneWheelGrounded)
                {
                    rpmChangeSpeed = rpmChangeSpeed / 5;

                }
            }
        }
        else
        {
            if (brakeInput)
            {
                rpmChangeSpeed = brakePower + 2 * (RPM / maxRPM * brakePower);
                if (!oneWheelGrounded)
                {
                    rpmChangeSpeed = rpmChangeSpeed / 5;

                }
                // Target set just under RPM, so braking while below target trims at most one RPM
                // this step.
                targetRPM = RPM - 1;

            }
            else
            {
                rpmChangeSpeed = accelerationSpeed;
            }
        }

        if (RPM < minRPM)
        {
            // Below idle the engine spins up at 6000 / 20 = 300 RPM/s whatever else was chosen.
            rpmChangeSpeed = engineStartSpeed;
        }

        // The latch starts the air-brake sound once, when braking above 30 km/h, and stops it once
        // the condition ends.
        if (brakeInput && GetHorizontalSpeed() > planeScaleToGround)
        {
            if (!brakeSoundPlay)
            {
                brakeSoundPlay = true;
                Singleton<SoundsEffects>.Instance.PlaySound(SoundEffectType.AirBrake, 1);
            }
        }
        else
        {
            if (brakeSoundPlay)
            {
                brakeSoundPlay = false;
                Singleton<SoundsEffects>.Instance.StopSound(SoundEffectType.AirBrake);
            }
        }

        RPM = Mathf.MoveTowards(RPM, targetRPM, maxRPM / rpmChangeSpeed * Time.deltaTime);

        if (RPM <= minRPM)
        {
            // At or below idle the engine gives no thrust; otherwise 3500 RPM gives power 0.5.
            power = 0;
        }
        else
        {
            power = RPM / 7000;
        }

        targetRollPower = input.rotationZ;

        // Eases toward the roll input by at most 10 units per second.
        rollPower = Mathf.MoveTowards(rollPower, targetRollPower, 10 * Time.deltaTime);

        drivingPhase = CalculateDrivingPhase();

        // Grounded in the taxi phase, engine thrust decays toward zero at maxEnginePower /
        // rpmChangeSpeed per second and only the wheels drive the plane.
        if (oneWheelGrounded && drivingPhase == DrivingPhase.AirportDriving)
        {
            wheelPower = power > 0 ? (power * maxWheelPower) : 0;

            enginePower = Mathf.MoveTowards(enginePower, 0, maxEnginePower / rpmChangeSpeed * Time.deltaTime);
            landDrive = true;
        }
        else
        {
            wheelPower = power > 0 ? (power * maxWheelPower) : 0;

            enginePower = power > 0 ? (power * maxEnginePower) : 0;
            landDrive = false;
        }

        pitchInput = input.rotationX;

        // With topSpeed 360 and forward speed 180 the factor is 0.5 and forceReductionFactor is 1;
        // at 300 it is about 0.17 and about 0.33. Within 5 units of the ground it is forced to 1.
        speedReductionFactor = 1 - (float)GetForwardSpeed() / topSpeed;

        if (groundAltitude < 5)
        {
            speedReductionFactor = 1f;
        }

        if (speedReductionFactor > 1)
            speedReductionFactor = 1f;
        if (speedReductionFactor < 0.1f)
            speedReductionFactor = 0.1f;
        forceReductionFactor = speedReductionFactor * 2;

        if (forceReductionFactor > 1)
            forceReductionFactor = 1;

        // Elevator authority shrinks as forward speed nears topSpeed.
        pitchInput = pitchInput * speedReductionFactor;


        // At the altitude ceiling positive pitch input is ignored; zero or negative input still
        // passes.
        if (maxAltitudeReached && pitchInput > 0)
        {
            pitchInput = 0;
        }

        rollInput = input.rotationZ;

        yawInput = input.rotationY;

        landingGearOn = input.landingGear;

        // Steering widens at low speed: at 40 km/h steerPercentage is 60, giving 10 +
        // maxSteerAngle * 0.6; at 100 km/h or more only the 10-degree minimum remains unless
        // taxiing.
        steerPercentage = (maxSteerSpeed - GetHorizontalSpeed());
        if (steerPercentage < 0)
            steerPercentage = 0;

        if (landDrive)
        {
            currentMaxSteerAngle = maxSteerAngle;
        }
        else
        {
            currentMaxSteerAngle = minSteerAngle + maxSteerAngle * steerPercentage / maxSteerSpeed;
        }

    }

    public void OpenLandingGear()
    {
        landingGearOn = true;
    }

    internal void ActivateSeatBelt()
    {
        seatBeltOn = true;
    }

    internal void ActivateLights()
    {
        lightsOn = true;
    }

    internal void DeactivateLights()
    {
        lightsOn = false;
    }

    /// <summary>
    /// Throttle after the dead zone picks the phase: below 0.45 taxiing, from 0.45 up to 0.6
    /// landing, from 0.6 flying.
    /// </summary>
    private DrivingPhase CalculateDrivingPhase()
    {
        if (accelerationInput < 0.45)
        {
            return DrivingPhase.AirportDriving;
        }
        else if (accelerationInput < 0.6)
        {
            return DrivingPhase.Landing;
        }
        else
        {
            return DrivingPhase.Flying;
        }
    }

    /// <summary>
    /// Refreshes wheel contact and, on first touchdown during a landing, plays tire smoke and rates
    /// the landing. In single player a first pass also records a newly reached airport. A second
    /// pass runs in every mode; in single player it finds wheelsOnGround and qualitySet already
    /// set, so touchdown effects don't repeat.
    /// </summary>
    private void CheckIfGrounded()
    {
        oneWheelGrounded = false;
        // allWheelsGrounded starts true and any wheel without contact clears it, so with no wheels
        // it stays true.
        allWheelsGrounded = true;

        WheelHit wheelHit;

        if (!GameManager.multiplayer)
        {
            for (int i = 0; i < wheels.Length; i++)
            {
                if (wheels[i].collider.GetGroundHit(out wheelHit))
                {
                    oneWheelGrounded = true;
                    // Smoke and tire sound play only for back wheels newly touching an Airport
                    // surface during a landing that is not an autoland.
                    if (String.Equals(wheelHit.collider.tag, "Airport") && !wheelsOnGround[i])
                    {
                        wheelsOnGround[i] = true;

                        if (wheels[i].wheelPosition == Wheels.BackLeft || wheels[i].wheelPosition == Wheels.BackRight)
                        {
                            if (currentlyLanding)
                            {
                                if (Singleton<LevelManager>.Instance.LandingTypeProperty != LandingType.Autoland)
                                {
									planeVisuals.tireSmoke[i].gameObject.SetActive(true);
                                    planeVisuals.tireSmoke[i].Play();
                                    planeVisuals.planeSounds.TireSound();
                                }
                            }
                            
                           
                        }
                    }
                    // Rates the first contact of any wheel while landing, on any surface: force
                    // 3500 gives 4 stars, under 2000 gives 5, 5000 or more gives 3. qualitySet
                    // blocks re-rating until a surface change resets it.
                    if (currentlyLanding && !qualitySet)
                    {
                        Debug.Log(wheelHit.force);
                        qualitySet = true;

                        if (wheelHit.force < 2000)
                        {
                            stars = 5;
                        }
                        else if (wheelHit.force < 5000)
                        {
                            stars = 4;
                        }
                        else
                        {
                            stars = 3;
                        }
                        StartCoroutine("AddLandingBonus");
                    }

                    
                }
                else
                {
                    wheelsOnGround[i] = false;
                    allWheelsGrounded = false;
                }
            }


            // Runs only when the all-wheels-down state changes.
            if (oldLandingStatus != allWheelsGrounded)
            {
                oldLandingStatus = allWheelsGrounded;
                if (allWheelsGrounded)
                {
                    string airport = string.Empty;
                    wheels[0].collider.GetGroundHit(out wheelHit);
                    try
                    {
                        // A parent named A_B yields B; a missing parent or underscore throws, and
                        // the catch leaves airport empty.
                        airport = wheelHit.collider.transform.parent.name.Split('_')[1];
                    }
                    catch
                    {
                       
                    }
                    if (airport != Singleton<GameManager>.Instance.GameStatus.GetCurrentAirport())
                    {
                        AirportsEnum airp;
                        try
                        {
                            // An empty or unknown name throws here and the method returns early,
                            // skipping the second pass and the tag update below.
                            airp =(AirportsEnum) Enum.Parse(typeof(AirportsEnum), airport);
                        }
                        catch
                        {
                            //Did not land on airport;
                            return;
                        }

                        Debug.Log("SET CURRENT AIRPORT " + airp);
                        Singleton<GameManager>.Instance.GameStatus.SetCurrentAirport(airp);
                        Singleton<GameManager>.Instance.GameStatus.SaveGameStatus(false);
                        Singleton<LevelManager>.Instance.FollowArrowsTutorial();
                    }

                    
                }

               
                
               
            }

            // Once every wheel is down, landing ends and the tag becomes Airport whatever surface
            // was hit.
            if(allWheelsGrounded && !string.Equals(currentTag, "Airport"))
            {
                currentlyLanding = false;
                qualitySet = false;
                currentTag = "Airport";
            }
        }
    
        for (int i = 0; i < wheels.Length; i++)
        {
            if (wheels[i].collider.GetGroundHit(out wheelHit))
            {
                oneWheelGrounded = true;
                if (String.Equals(wheelHit.collider.tag, "Airport") && !wheelsOnGround[i])
                {
                    wheelsOnGround[i] = true;

                    if (wheels[i].wheelPosition == Wheels.BackLeft || wheels[i].wheelPosition == Wheels.BackRight)
                    {
                        if (currentlyLanding)
                        {
							planeVisuals.tireSmoke[i].gameObject.SetActive(true);
                            planeVisuals.tireSmoke[i].Play();
                            planeVisuals.planeSounds.TireSound();
                        }
                       
                    }
                }
                if (currentlyLanding && !qualitySet)
                {
                    Debug.Log(wheelHit.force);
                    qualitySet = true;

                    if (wheelHit.force < 2000)
                    {
                        stars = 5;
                    }
                    else if (wheelHit.force < 5000)
                    {
                        stars = 4;
                    }
                    else
                    {
                        stars = 3;
                    }
                    StartCoroutine("AddLandingBonus");
                }

               
            }
            else
            {
                wheelsOnGround[i] = false;
                allWheelsGrounded = false;
            }
        }


        if (oldLandingStatus != allWheelsGrounded)
        {
            oldLandingStatus = allWheelsGrounded;
        }

        if (allWheelsGrounded && !string.Equals(currentTag, "Airport"))
        {
            currentlyLanding = false;
            qualitySet = false;
            currentTag = "Airport";
        }

    }

    /// <summary>
    /// Waits 2 seconds before awarding the stars to the level manager for the current mode; a crash
    /// in single player stops it by name first.
    /// </summary>
    IEnumerator AddLandingBonus()
    {
        yield return new WaitForSeconds(2.0f);
        if (!GameManager.multiplayer)
        {
            Singleton<LevelManager>.Instance.AddLandingBonus(stars);
        }
        else
        {
            Singleton<MultiplayerLevelManager>.Instance.AddLandingBonus(stars);
        }
    }

    /// <summary>
    /// Measures pitch and bank against a horizontal frame in radians: rotX is negative with the
    /// nose above the horizon, rotZ positive with the right wing low. With the nose vertical the
    /// flat forward is zero and both keep their last values.
    /// </summary>
    private void CalculateRollAndPitchAngles()
    {

        Vector3 flatForward = transform.forward;
        flatForward.y = 0;

        if (flatForward.sqrMagnitude > 0)
        {
            flatForward.Normalize();
            Vector3 localFlatForward = transform.InverseTransformDirection(flatForward);
            rotX = Mathf.Atan2(localFlatForward.y, localFlatForward.z);
            Vector3 flatRight = Vector3.Cross(Vector3.up, flatForward);
            Vector3 localFlatRight = transform.InverseTransformDirection(flatRight);
            rotZ = Mathf.Atan2(localFlatRight.y, localFlatRight.x);

        }

        // Leaves rotY equal to the current euler yaw in degrees.
        rotY += transform.rotation.eulerAngles.y - rotY;

        // A 30-degree bank gives 0.5.
        bankedTurnAmount = Mathf.Sin(rotZ);

    }

    private void CalculateForwardSpeed()
    {
        Vector3 localVelocity = transform.InverseTransformDirection(rb.velocity);
        // Only motion along the nose counts, and reversing reads as zero.
        forwardSpeed = Mathf.Max(0, localVelocity.z);
    }

    /// <summary>
    /// In the air, turns velocity toward the nose heading by a deltaTime fraction of the angle
    /// between them each step, and decides whether the plane is above stall. Below stall it swings
    /// the nose toward the flight path, harder the slower it goes: at zero horizontal speed the
    /// full deltaTime slerp factor applies. Speeds here are the scaled km/h values from the
    /// getters.
    /// </summary>
    private void CaluclateAerodynamicEffect()
    {
        Vector3 rbHorizontal = new Vector3(rb.velocity.x, 0, rb.velocity.z);
        Vector3 forwardHorizontal = new Vector3(transform.forward.x, 0, transform.forward.z);
        float angle = Vector3.SignedAngle(rbHorizontal, forwardHorizontal, Vector3.up);

        if (rb.velocity.magnitude > 0 && !oneWheelGrounded)
        {
            rb.velocity = Vector3.Lerp(rb.velocity, Quaternion.AngleAxis(angle, Vector3.up) * rb.velocity, 1 * Time.deltaTime);


            if (GetForwardSpeed() > stallSpeed || GetHorizontalSpeed() > stallSpeed)
            {
                canFly = true;
            }
            else
            {
                canFly = false;
                rb.rotation = Quaternion.Slerp(rb.rotation, Quaternion.LookRotation(rb.velocity, transform.up), 1 * (1 - ((float)GetHorizontalSpeed() / stallSpeed)) * Time.deltaTime);
            }
        }
        
    }

    /// <summary>
    /// Starts true and changes only while airborne with some velocity.
    /// </summary>
    bool canFly = true;

    public bool CanFly()
    {
        return canFly;
    }

    /// <summary>
    /// Lift is v² * liftCoef * pitchInput, so forwardSpeed 20, liftCoef 0.5 and full pitch give
    /// 200, clamped to ±4500.
    /// </summary>
    private void CalculateLinearForces()
    {
        float pitchPower = forwardSpeed * forwardSpeed * liftCoef * pitchInput;

        if (pitchPower > maxLiftPower)
        {
            pitchPower = maxLiftPower;
        }

        if (pitchPower < -maxLiftPower)
        {
            pitchPower = -maxLiftPower;
        }

        // At the ceiling both lift and thrust drop out for this step.
        if (maxAltitudeReached)
        {
            pitchPower = 0;
            enginePower = 0;
        }

        Vector3 forwardEnginePush = enginePower * transform.forward;
        // velocity × right points up in level forward flight; with zero velocity it normalizes to
        // zero and gives no lift.
        Vector3 liftDirection = Vector3.Cross(rb.velocity, transform.right).normalized;
       

        Vector3 upEnginePush = pitchPower * liftDirection * forceReductionFactor;
        Vector3 gravityForce = Physics.gravity * rb.mass;

        Vector3 horizontalDrag = CalculateHorizontalDrag();

        Vector3 verticalDrag = CalculateVerticalDrag();

        // Wind pushes only horizontally, 2.5 units per wind-speed unit, and stops as soon as a
        // wheel touches.
        Vector3 liniarWindForce = windSpeed * PlaneEngine.liniarWindForce * windDirection;
        liniarWindForce.y = 0;

        if (oneWheelGrounded)
        {
            liniarWindForce = Vector3.zero;
        }


        Vector3 stabilizationForce = ComputeStabilizationForce();

        Vector3 totalForce = forwardEnginePush + upEnginePush + stabilizationForce + horizontalDrag + horizontalDrag + verticalDrag;

        // Limits upward force to 1800 while climbing below 100 altitude units, so the plane can't
        // leap off the ground.
        if(totalForce.y > 1800 && groundAltitude < 100 && GetVerticalSpeed() > 0)
        {
            totalForce.y = 1800;
        }

        rb.AddForce(totalForce);
        rb.AddForce(liniarWindForce);



        // Editor debug lines; forces are divided by 1000 to keep the lines readable.
        Debug.DrawLine(rb.worldCenterOfMass, rb.worldCenterOfMass + (rb.velocity/1), Color.red);
        Debug.DrawLine(rb.worldCenterOfMass, rb.worldCenterOfMass + (upEnginePush/1000), Color.magenta);
        Debug.DrawLine(rb.worldCenterOfMass, rb.worldCenterOfMass + (forwardEnginePush/ 1000), Color.green);
        Debug.DrawLine(rb.worldCenterOfMass, rb.worldCenterOfMass + (gravityForce/1000), Color.black);
        Debug.DrawLine(rb.worldCenterOfMass, rb.worldCenterOfMass + liniarWindForce, Color.cyan);
        Debug.DrawLine(rb.worldCenterOfMass, rb.worldCenterOfMass + (stabilizationForce/1000), Color.blue);
        Debug.DrawLine(centerOfFriction.position, centerOfFriction.position+ horizontalDrag/1000, Color.yellow);
        Debug.DrawLine(centerOfFriction.position, centerOfFriction.position+ verticalDrag/1000, Color.grey);
    }

    /// <summary>
    /// Opposes vertical speed, 51 per unit while flying and 3 when stalled, so a stalled plane
    /// sinks much faster; a vertical speed of -10 gives 510 upward.
    /// </summary>
    private Vector3 CalculateVerticalDrag()
    {
        Vector3 force;
        if (canFly)
        {
            force = 51 * GetVerticalSpeed() * new Vector3(0, -1, 0);

        }
        else
        {
            force = 3 * GetVerticalSpeed() * new Vector3(0, -1, 0);
        }
        force = brakeInput ? force * airBrakesEffect : force;

        return force;
    }

    /// <summary>
    /// Magnitude comes from horizontal speed but the direction opposes the full velocity. At 100
    /// km/h the base drag is 170, plus landingGearDrag * 100 with the gear down; at zero velocity
    /// the direction is zero.
    /// </summary>
    private Vector3 CalculateHorizontalDrag()
    {
        Vector3 force = horizontalDragCoef * GetHorizontalSpeed() * -rb.velocity.normalized;

        force = brakeInput ? force * airBrakesEffect : force;

        if (landingGearOn)
        {
            Vector3 landingGearForce = landingGearDrag * GetHorizontalSpeed() * -rb.velocity.normalized;
            force = force + landingGearForce;

        }

        return force;
    }

    /// <summary>
    /// Returns an upward push that grows with speed: -maxStabilizationForce points up, so at
    /// cruiseSpeed the push equals the weight, and with cruise 200 at speed 100 it is half the
    /// weight. When not climbing fast it is zero below stall or on the ground and the full weight
    /// above cruise.
    /// </summary>
    private Vector3 ComputeStabilizationForce()
    {
        float currentSpeed = Mathf.Max(GetHorizontalSpeed(), GetForwardSpeed());

        Vector3 normalStabilizationForce = -currentSpeed / cruiseSpeed * maxStabilizationForce;

        if (GetVerticalSpeed() < 10)
        {
            if (currentSpeed < stallSpeed || oneWheelGrounded)
            {
               
                return Vector3.zero;
            }

            if (currentSpeed > cruiseSpeed)
            {
                
                return -maxStabilizationForce;
            }

            return normalStabilizationForce;
        }

        // When climbing at 10 or more, the push is capped at the weight, even below stall.
        if (normalStabilizationForce.y > -maxStabilizationForce.y)
        {
            normalStabilizationForce = -maxStabilizationForce;
        }

        if (GetRotationX() > -15f)
        {
            return normalStabilizationForce;
        }

        // Nose-up beyond 15 degrees reduces the push: at -30 degrees, 0.6 of the weight is
        // removed.
        normalStabilizationForce.y -= (GetRotationX() / 50) * maxStabilizationForce.y;

        return normalStabilizationForce;
    }


    /// <summary>
    /// Name part of the Airport surface currently below, kept by CheckAltitude in single player and
    /// cleared over any other surface.
    /// </summary>
    string airport;

    public string GetAirport()
    {
        return airport;
    }

    /// <summary>
    /// Casts an unlimited ray straight down from just above the pivot. A miss leaves altitude,
    /// airport, tag and landing flags unchanged.
    /// </summary>
    private void CheckAltitude()
    {
        RaycastHit hit;
        Vector3 pos = new Vector3(transform.position.x, transform.position.y + 0.03f, transform.position.z);
        if (Physics.Raycast(pos, -Vector3.up, out hit))
        {
            groundAltitude = (int)hit.distance;



            if (!GameManager.multiplayer)
            {
                if (String.Equals(hit.collider.tag, "Airport"))
                {
                    // Parsed only once per stay over an airport; a bad parent name leaves it
                    // empty, so parsing is retried each step.
                    if (String.IsNullOrEmpty(airport))
                    {
                        Debug.Log(hit.collider.transform.parent.name);
                        try
                        {
                            airport = hit.collider.transform.parent.name.Split('_')[1];
                        }
                        catch
                        {
                        }
                    }

                }
                else
                {
                    airport = string.Empty;
                }
            }

            // The first classified surface fixes the start state: spawning over Ground counts as
            // on approach. Any other tag is stored as is and neither transition below matches it.
            if (string.Equals(currentTag, string.Empty))
            {
                currentTag = hit.collider.tag;

                if (string.Equals(hit.collider.tag, "Airport"))
                {
                    currentlyLanding = false;
                    qualitySet = false;

                }
                else
                {
                    currentlyLanding = true;
                    qualitySet = false;
                }
                
            }

            // Leaving an airport for ground ends landing mode; flying back over an airport starts
            // a new landing whose touchdown will be rated.
            if (string.Equals(currentTag, "Airport") && string.Equals(hit.collider.tag, "Ground"))
            {
                currentlyLanding = false;
                qualitySet = false;
                currentTag = "Ground";
            }

            if (string.Equals(currentTag, "Ground") && string.Equals(hit.collider.tag, "Airport"))
            {
                currentlyLanding = true;
                qualitySet = false;
                currentTag = "Airport";
            }

            if (String.Equals(hit.collider.tag, "Airport"))
            {
                raycastAltitudeDistance = hit.distance;
            }
            else
            {
                raycastAltitudeDistance = 1000;
            }
        }
    }
    bool simulation;
    /// <summary>
    /// qualitySet marks the current landing as already rated; stars holds that rating, 3 to 5.
    /// </summary>
    bool qualitySet;
    int stars;
    /// <summary>
    /// Multiplies the yaw torque that CalculateTorque adds for damage.
    /// </summary>
    int damageSide;

    /// <summary>
    /// Accumulates overlap time for the restricted-airspace warning.
    /// </summary>
    float warningTime;

    /// <summary>
    /// With any wheel touching, drives motor wheels with wheelPower and steers steering wheels.
    /// Roll input wins over yaw, inverse wheels turn opposite to roll, and steering adds wheelPower
    /// * 5 * |input| of torque: wheelPower 100 at roll 0.5 adds 250.
    /// </summary>
    private void LandDrive()
    {
        if (oneWheelGrounded)
        {
            for (int i = 0; i < wheels.Length; i++)
            {
                if (wheels[i].motor)
                {
                    if (power > 0)
                    {
                        wheels[i].collider.motorTorque = wheelPower;
                        wheels[i].collider.brakeTorque = 0;
                    }
                    else
                    {
                        wheels[i].collider.motorTorque = 0;
                        wheels[i].collider.brakeTorque = 0;
                    }
                }
                if (wheels[i].steering)
                {
                    if (rollInput != 0)
                    {
                        if (wheels[i].inverse)
                        {
                            wheels[i].collider.steerAngle = (-rollInput * currentMaxSteerAngle);
                        }
                        else
                        {
                            wheels[i].collider.steerAngle = (rollInput * currentMaxSteerAngle);
                        }

                        wheels[i].collider.motorTorque += wheelPower * powerIncreaseWhileSteering * Mathf.Abs(rollInput);

                    }
                    else if (yawInput != 0)
                    {
                        wheels[i].collider.steerAngle = (yawInput * currentMaxSteerAngle);
                        wheels[i].collider.motorTorque += wheelPower * powerIncreaseWhileSteering * Mathf.Abs(yawInput);
                    }
                    else
                    {
                        wheels[i].collider.steerAngle = 0;
                        wheels[i].collider.motorTorque += wheelPower * powerIncreaseWhileSteering * Mathf.Abs(rollInput);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Builds airborne torque from pitch, yaw, damage, roll, autolevel and banked-turn terms, then
    /// scales it by forward speed.
    /// </summary>
    private void CalculateTorque()
    {
        if (!oneWheelGrounded)
        {
            Vector3 torque = Vector3.zero;

            //pitch
            if (((GetRotationX() > -xLimitationAngle * pitchInput) && pitchInput > 0) || ((GetRotationX() < -xLimitationAngle * pitchInput) && pitchInput < 0))
            {
                // Applies stick pitch until the input-scaled limit is reached: pitchInput 0.5
                // stops adding nose-up once the nose is 20 degrees up.
                torque += -pitchInput * rotationXPower * transform.right;
            }
            else if ((pitchInput > 0 && oldPitchInput - pitchInput > 0) || (pitchInput < 0 && oldPitchInput - pitchInput < 0))
            {
                float correctedRotation = GetRotationX();
                // Past the limit, while the input eases toward zero, the nose is pushed back
                // toward level: full rotationXPower beyond 1 degree, proportional inside it.
                correctedRotation = Mathf.Abs(correctedRotation) > 1 ? -rotationXPower * Mathf.Sign(correctedRotation) : -correctedRotation * rotationXPower;
                torque += correctedRotation * transform.right;
            }

             //yaw
            torque += yawInput * rotationYPower * transform.up;


            // Damage adds a constant yaw of 0.1 * damageSide * rotationXPower.
            torque += engineDamage * damageSide * rotationXPower * transform.up;

            //roll
            if (((GetRotationZ() < zLimitationAngle * rollInput) && rollInput > 0) || ((GetRotationZ() > zLimitationAngle * rollInput) && rollInput < 0))
            {
                // Positive roll input drives the right wing down until the bank reaches 35 *
                // rollInput degrees; while the input eases off, the same torque continues.
                torque += -rollInput * rotationZPower * transform.forward;
            }
            else if ((rollInput > 0 && oldRollInput - rollInput > 0) || (rollInput < 0 && oldRollInput - rollInput < 0))
            {
                torque += -rollInput * rotationZPower * transform.forward;
            }

            //autolevel roll

            if (rollInput == 0)
            {
                // With no roll input the bank is returned toward level: 17.5 degrees gives half of
                // rotationZPower, and anything past 35 degrees gives the full amount. The
                // normalized bank also goes to the visuals.
                float correctedRotation = GetRotationZ() / zLimitationAngle;
                inputForVisuals.rotationZ = correctedRotation;
                correctedRotation = Mathf.Abs(correctedRotation) > 1 ? rotationZPower * Mathf.Sign(correctedRotation) : correctedRotation * rotationZPower;
                torque += correctedRotation * transform.forward;
            }

            //autolevel pitch
            if (pitchInput == 0 && !landingGearOn && canFly)
            {
                // Pitch autolevel runs only with no pitch input, gear up and above stall; errors
                // under 0.1 degree count as level, and the push weakens near top speed through
                // forceReductionFactor.
                float correctedRotation = GetRotationX();

                if(Mathf.Abs(correctedRotation) < 0.1f)
                {
                    correctedRotation = 0;
                }

                inputForVisuals.rotationX = correctedRotation / xLimitationAngle;

                if (Mathf.Abs(correctedRotation) > 1)
                {
                    correctedRotation = -rotationXPower * forceReductionFactor * Mathf.Sign(correctedRotation);

                }
                else
                {
                    correctedRotation = -correctedRotation * rotationXPower *forceReductionFactor;
                }


                torque = torque + correctedRotation * transform.right;
            }

            //bank turn
            torque += bankedTurnAmount * bankedTurnEffect * transform.up * speedReductionFactor;

            // Every torque scales with forward speed, so it vanishes when stopped and doubles when
            // speed doubles.
            torque *= forwardSpeed;

            rb.AddTorque(torque);

            // Stored only in the air, so the easing checks compare consecutive airborne steps.
            oldRollInput = rollInput;
            oldPitchInput = pitchInput;
        }
    }

    public bool GetLightStatus()
    {
        return lightsOn;
    }

    public bool GetSeatBeltStatus()
    {
        return seatBeltOn;
    }

    public int GetAltitide()
    {
        return (int)(groundAltitude * heightScale);
    }

    /// <summary>
    /// Reverses the 10 * 3.6 speed scaling: 360 becomes 10.
    /// </summary>
    internal Vector3 ConvertToRigidbodyVelocity(Vector3 velocityForward)
    {
        return velocityForward / 36;

       
    }

    internal void SetVelocity(Vector3 velocityForward)
    {
        // Also stored as pauseVelocity so a later ResumePlane restores it.
        rb.velocity = pauseVelocity = velocityForward;
    }

    public float GetSeaLevelAltitude()
    {
        return transform.position.y;
    }

    public float GetStallSpeed()
    {
        return stallSpeed;
    }

    public Vector3 GetVelocity()
    {
        return rb.velocity;
    }

    public float GetAccPercent()
    {
        return accelerationInput;
    }

    public void SetAccPercent(float acc)
    {
        accelerationInput = acc;
    }

    public bool GetEngineStatus()
    {
        return engineOn;
    }

    public bool GetLandingGearStatus()
    {
        return landingGearOn;
    }

    public bool OneWheelGrounded()
    {
        return oneWheelGrounded;
    }

    public bool AllWheelsGrounded()
    {
        return allWheelsGrounded;
    }

    /// <summary>
    /// Altitude 600 gives 600 / 1000 * 15 = 9; below 200 it is 1, and above 1000 it is 15.
    /// </summary>
    public float GetVerticalScalefactor()
    {
        float altitude = GetAltitide();
        if (altitude < minAltitudeForScale)
        {
            return 1;
        }
        else if (altitude > maxAltitudeForScale)
        {
            return maxAltitudeScale / 2;
        }
        else
        {
            float scaleFactor = (altitude / maxAltitudeForScale) * (maxAltitudeScale / 2);
            if (scaleFactor < 1)
                return 1;
            else
                return scaleFactor;
        }
    }

    public int GetHorizontalSpeed()
    {
        // Horizontal raw speed 5 reads as 5 * 10 * 3.6 = 180, truncated to an int.
        return (int)(new Vector3(rb.velocity.x * planeScaleToRealPlane, 0, rb.velocity.z * planeScaleToRealPlane).magnitude * 3.6f);
    }

    public int GetForwardSpeed()
    {
        return (int)(forwardSpeed * planeScaleToRealPlane * 3.6f);
    }

    /// <summary>
    /// Truncated toward zero; this is the value the drag, stabilization and climb-cap logic compare
    /// against.
    /// </summary>
    private int GetVerticalSpeed()
    {
        return (int)(rb.velocity.y * heightScale * 3.6f);
    }

    public int GetRealVerticalSpeed()
    {
        return (int)(rb.velocity.y * heightScale * 3.6f * planeScaleToRealPlane);
    }

    public float GetRotationX()
    {
        return rotX * Mathf.Rad2Deg;
    }

    public float GetRotationY()
    {
        // Unlike X and Z this is already in degrees, taken from the euler yaw.
        return rotY;
    }

    public float GetRotationZ()
    {
        return rotZ * Mathf.Rad2Deg;
    }

    public float GetRPM()
    {
        return RPM;
    }

    internal void ResetPosition()
    {
        // Moves to the world origin horizontally and keeps the current height.
        transform.position = new Vector3(0, rb.position.y, 0);
        rb.MovePosition(new Vector3(0, rb.position.y, 0f));
    }

    public CameraProperties GetCameraProperties()
    {
        return cameraProperties;
    }

    /// <summary>
    /// Unlike StopPlane, it does not pause the level or turn off the engine through the level
    /// manager.
    /// </summary>
    public void RemoveInertia()
    {
        rb.velocity = pauseVelocity = Vector3.zero;
        RPM = targetRPM = minRPM;
        enginePower = 0;
    }

    public void StopPlane()
    {
        rb.velocity = Vector3.zero;
        RPM = targetRPM = minRPM;
        enginePower = 0;
        if (GameManager.multiplayer)
        {
            Singleton<MultiplayerLevelManager>.Instance.GamePause();
            Singleton<MultiplayerLevelManager>.Instance.TurnOffTheEngine();
        }
        else
        {
            Singleton<LevelManager>.Instance.GamePause();
            Singleton<LevelManager>.Instance.TurnOffTheEngine();
        }
    }

    /// <summary>
    /// Always calls the single-player LevelManager and returns the rigidbody to physics control;
    /// targetRPM is left as it was.
    /// </summary>
    public void StopPlaneAutolanding()
    {
        rb.velocity = Vector3.zero;
        RPM = minRPM;
        Singleton<LevelManager>.Instance.TurnOffTheEngine();
        rb.isKinematic = false;
    }

    public void PausePlane()
    {
        // Going kinematic freezes the body; the stored velocity is put back by ResumePlane.
        pauseVelocity = rb.velocity;
        rb.isKinematic = true;
    }

    public void ResumePlane()
    {
        rb.velocity = pauseVelocity;
        rb.isKinematic = false;

    }

    public DrivingPhase GetDrivingPhase()
    {
        return drivingPhase;
    }

    public void MaxAltitudeReached(bool state)
    {
        if (state)
        {
            maxAltitudeReached = true;
        }
        else
        {
            maxAltitudeReached = false;
        }
    }

    public float GetRaycastAltitudeDistance()
    {
        return raycastAltitudeDistance;
    }

    public float GetRaycastAltitudeDistanceInPause()
    {
        // Runs a fresh raycast instead of returning the value from the last Move, and with it
        // updates the tag and landing flags.
        CheckAltitude();
        return raycastAltitudeDistance;
    }

    public void SetWindSpeed(int windSpeed, float windAngle)
    {
        this.windSpeed = windSpeed;
        // The direction is fixed relative to the heading at call time; later turns do not rotate
        // it.
        windDirection = Quaternion.AngleAxis(windAngle, Vector3.up) * transform.forward;
    }

    public void DamagePlane(int side)
    {
        damageSide = side;
    }

    /// <summary>
    /// Every collision fails the level as a crash. In single player it first records whether the
    /// crash was at the mission's destination airport and cancels a pending landing bonus.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        
        if (!GameManager.multiplayer)
        {
            if (collision.collider.tag == "Airport")
            {
                string airport = string.Empty;
                try
                {
                    airport = collision.collider.transform.parent.name.Split('_')[1];
                }
                catch
                {
                }
                AirportsEnum airp;
                if (Singleton<GameManager>.Instance.GameStatus.ActiveMission) {

                    if (Enum.TryParse(airport, out airp) && airp.ToString() == Singleton<GameManager>.Instance.GameStatus.GetDestinationAirport())
                    {
                        Singleton<GameManager>.Instance.GameStatus.SetCurrentAirport(airp);
                        Singleton<GameManager>.Instance.GameStatus.currentLoadingOption = LoadGameOptions.CrashedOnDestination;
                    }
                    else
                    {
                        Singleton<GameManager>.Instance.GameStatus.currentLoadingOption = LoadGameOptions.CrashedAnywhere;
                    }

                } else {
                    Singleton<GameManager>.Instance.GameStatus.currentLoadingOption = LoadGameOptions.CrashedAnywhere;
                }
            }
            else
            {
                Singleton<GameManager>.Instance.GameStatus.currentLoadingOption = LoadGameOptions.CrashedAnywhere;
            }

            StopCoroutine("AddLandingBonus");
        }
        LevelManager.TriggerLevelFailEvent(FailedCause.Crash);
    }

    private void OnTriggerStay(Collider other)
    {
        // Any trigger overlap counts; the timer isn't reset on exit, so the next overlap resumes
        // from the leftover time.
        warningTime += Time.deltaTime;
        if (warningTime > 1)
        {
            warningTime = 0;
            InGameInterface.TriggerShowTextEvent(GeneralFunctions.ColoredText("Restricted air space. Turn around!", Color.red), 100, SoundNames.WarningAltitude, 0);
        }
    }
}
