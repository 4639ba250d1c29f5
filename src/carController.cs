/*
 * Drives a player car in a Unity racing game with a drift score: physics, engine and gearbox,
 * wheel visuals, sounds, drift scoring, HUD messages, wrong-way detection and lap counting.
 * FixedUpdate runs the physics, engine, sound and scoring steps in an order set by the
 * GameController's state. LateUpdate reads steering input, tracks the car's angle to the track
 * direction and rolls the body mesh. Scoring is a small state machine (DriftState, ZoneState,
 * ComboType) driven by timed Invoke calls such as endDrift, UpdateMessage and
 * CalculateNonComboScore, so banking a score depends on those calls running in order. Trigger and
 * collision callbacks feed in checkpoints, drift zones, off-track events and lap points.
 */
using System;
using Assets.Scripts.UI.Screens;
using UnityEngine;
using FyberPlugin;

/// <summary>
/// Expects a Rigidbody, a Recorder and an AudioSource on the same GameObject. The scene must hold
/// objects named car_body, skidSound, blowoff_valve, tireSmoke, idle_sound and the four wheel
/// meshes, because Start and setUpWheels look them up by name.
/// </summary>
public class carController : MonoBehaviour
{

	private const TouchPhase touchBegan=TouchPhase.Began;
	private const TouchPhase touchMoved=TouchPhase.Moved;
    public int bestCombo = 0; //The current best combo in the level
    public int topSpeed = 0; //Top speed we hit

	//Are we listening for user input now?
	private bool queryUserInput;

	private Transform myTransform; //this transform
	private Rigidbody myBody; //the rigidbody
	private float mySpeed = 0; //This car's Speed
	private float myMass;// this cars mass
	private float myAngle;// the calculated angle
	public bool grounded;//if the car is touching the ground or not
	private bool ebrake;//if the hand brake is on or not
	private float engineRPM;//current engine power
	private float brake;//current amount of braking
	private float motor;//how much the gas is pressed (Also has a reverse function)
	private float wheelRPM;//current speed of the wheels
	/// <summary>
	/// Start sets this to 1, and automaticTransmission then keeps it between 1 and numberOfGears-1
	/// (4). calcEngine uses it directly as the index into gearRatios.
	/// </summary>
	private int gear = 0;//what gear is the car in (>0, forward; <0, reverse) 
	private float rev; //adds the wheel RPM to let you know if in reverse gear
	private Vector3 brakeForce;//the amount of force the brake applies to the car   
	/// <summary>
	/// Signed speed along the car's right axis, so it is the sideways (slip) part of the horizontal
	/// velocity. updateScore overwrites it with its absolute value each step.
	/// </summary>
	private float slideSpeed = 0;//this is the slide speed calculation
	private wheelData[] wheels = null;//are the cars wheels touching the ground or not
	public int driftScore = 0;//the current drift score
	/// <summary>
	/// DriftNone moves to DriftStarted while slipping. Once slip drops it moves to DriftStage1,
	/// which waits for endDrift, and it goes back to DriftStarted if slip resumes.
	/// </summary>
	private DriftState driftState = 0;//the current drift state
	private int speedCounter = 0;//the speed bonus amount
	private int angleCounter = 0;//the style bonus amount
	private int zoneCounter = 0;//the zone bonus amount
	private float zoneStartTime = 0;//the time the player entered the bonus zone
	private ZoneState zoneState = 0;//the current drift zone state

	private float LowPassFilterFactor;//needed for low pass filter
	private Vector3 lowPassValue = Vector3.zero;//needed for low pass filter
	private Vector3 accelDelta;//needed for low pass filter
	public float horizontal = 0;//how much the steering wheel is turned

	private enum ComboType
	{
		speed_bonus = 0,
		style_bonus,
		bonus_zone,
		no_combo
	};
	/// <summary>
	/// Records which bonus (speed, style or zone) last raised driftCombo. While it is no_combo, the
	/// drift is scored as a plain non-combo drift.
	/// </summary>
	private ComboType currentCombo = ComboType.no_combo; //the current combo that is playing
	/// <summary>
	/// Multiplier applied to driftScore when it is banked. StopDrifting and endDrift set it back to
	/// 1.
	/// </summary>
	public int driftCombo = 1;//multiplier

	private GameController _gameController; //the game controller

	//All of our used sounds
	private AudioSource idleSound;
	private AudioSource screecher;
	private AudioSource blowoff;

	private ParticleEmitter tireSmoke;
	/// <summary>
	/// Filled in the order front-left, rear-left, front-right, rear-right. Indices 0 and 2 get
	/// steering pivots.
	/// </summary>
	private Transform[] wheelT = new Transform[4];
    public HUDController hudController;//reference to the HUD controller

	//Used for wrong way detection
	private Vector3 currentTrackDirection = Vector3.zero;
	/// <summary>
	/// Set from the CheckPoint component of each checkpoint trigger. LateUpdate slerps
	/// currentTrackDirection toward it.
	/// </summary>
	private Vector3 targetTrackDirection = Vector3.zero;
	private bool isWrongWay = false;

	//Used for game modes
	private int totalLap = 2;
	private bool isPracticeMode = false;
	private Recorder recRef;

	private int currentLap=1;
	/// <summary>
	/// One flag per entry in GameController.LapPointList. A flag is set only after the previous
	/// point's flag is set, so the points must be passed in list order.
	/// </summary>
	private bool[] _lapCheck;

	private Transform carBody;
	private float wantedAngle = 0.0f;

	private float maxAngleLimit = 30.0f;
	private float speedFactor = 0.0f;

	bool _emitTireSmoke = true;
	//angle divider of front wheels - 3D props
	float _steeringFactor = 1.0f;
    //controls whether crowd sound gets played during a combo
    int _playCrowdSound = 1;

	private GameObject frontLeftSteer;
	private GameObject frontRightSteer;

	/// <summary>
	/// Steering sensitivity from PlayerPrefs (0–10) divided by 10. The default 5 gives 0.5.
	/// </summary>
	float m_normalizedUserSensitivity = 0.5f ;

	// Gear handling

	private int gearIndex=0;
	/// <summary>
	/// Direction of the automatic throttle ramp in startAutoMotorUpdate: true raises gearIndex,
	/// false lowers it.
	/// </summary>
	bool upGear=true;

	//Messages shown on the HUD
	private MessagePack comboMsgpack;//the combo message currently in use
	/// <summary>
	/// While true, updateScore returns at once. HideCurrentMessage and HideWrongWay clear it;
	/// wrong-way, off-track and point-lost messages and the race end set it.
	/// </summary>
	private bool scoringLock;//if scoring is blocked or not
	private MessagePack currentMsg;//the message currently on display

    private float resetTimer;//count how long the car has been flipped
    private float resetTime = 5.0f;//after this has happened the car gets reset

    // Custom Parameters

    bool deviceTest = true;
    bool automaticGearbox = true;
    float turnSpeed = 0.01f;
    float deadZone = 0.05f;
    float wheelGrip = 0.2f;
    int minRPM = 700;
    int maxRPM = 6000;
    int maxTorque = 70;
    int shiftDownRPM = 2500;
    int shiftUpRPM = 5500;
    int numberOfGears = 5;
    /// <summary>
    /// One ratio per gear, indexed by gear. Index 0 stays unused while the automatic box keeps gear
    /// at 1 or more.
    /// </summary>
    float[] gearRatios = new float[] {2.66f, 1.78f, 1.30f, 1.00f, 0.50f};
    float finalDriveRatio = 3.40f;
    public float wheelRadius = 0.6f;


    private float maxBrakeAccel = 10.0f;
    public float DRIFT_CUTOFF = 10.0f;
    public float SPEED_CUTOFF_MIN = 50.0f;
    public float ANGLE_CUTOFF_MIN = 15.0f;
    public float ZONE_CUTOFF_MIN = 1.0f;
    public float CLEAN_CUTOFF_MIN = 1000.0f; //all need to be greater than drift cutoff min

    /// <summary>
    /// Copies tuning values from CONST over the field defaults, then finds the scene objects.
    /// _gameController must be found before SetPlayer and before _lapCheck is sized from its
    /// LapPointList; ResetLapCheck depends on that array. The volume pref defaults to 8, which
    /// gives 0.8. The first updateSpeedo call starts its own 0.5 s repeat.
    /// </summary>
    void Start ()
	{
		totalLap = CONST.LAP_COUNT;
		hudController = HUDController.GetInstance(); 

		turnSpeed = CONST.TURN_SPEED;
		wheelGrip = CONST.WHEEL_GRIP;
		finalDriveRatio = CONST.DRIVE_RATIO;
		maxTorque = CONST.MAX_TORQUE;
		shiftUpRPM = CONST.SHIFT_UP_RPM;
		shiftDownRPM = CONST.SHIFT_DOWN_RPM;


		myTransform = transform; //this transform
		myBody = GetComponent<Rigidbody> (); //the rigidbody
		myMass = myBody.mass; // the cars mass
		gear = 1;//set car to first gear
		setEnableUserInput ( true );
		_gameController = FindObjectOfType(typeof(GameController)) as GameController;
		_gameController.SetPlayer(this,myTransform);
        setUpWheels();
		carBody = GameObject.Find ("car_body").transform;
		screecher = (AudioSource)GameObject.Find ("skidSound").GetComponent ("AudioSource");
		blowoff = (AudioSource)GameObject.Find ("blowoff_valve").GetComponent ("AudioSource");
		tireSmoke = (ParticleEmitter)GameObject.Find ("tireSmoke").GetComponent ("ParticleEmitter");
		idleSound = (AudioSource)GameObject.Find ("idle_sound").GetComponent ("AudioSource");
		blowoff.Stop ();
		screecher.Stop ();
        GetComponent<AudioSource>().clip = (AudioClip)Resources.Load("Audio/InGame/" + CONST.ENGINE_SOUND, typeof(AudioClip));
        GetComponent<AudioSource>().loop = true;
        GetComponent<AudioSource>().Play();
        Invoke("updateSpeedo", 0.5f);
		float vol = PlayerPrefs.GetFloat(CONST.KEY_SFX_VOLUME_LEVEL,8.0f)*0.1f;
		GetComponent<AudioSource>().volume = vol;screecher.volume=vol;blowoff.volume=vol;idleSound.volume=vol;
		currentTrackDirection = transform.TransformDirection(Vector3.forward);
		hudController.LapCountText.Text=currentLap.ToString()+"/"+totalLap.ToString ();
		recRef=(Recorder)GetComponent(typeof(Recorder));

        //if selected game mode is practice enable free roam
        string _driftMode = PlayerPrefs.GetString(CONST.KEY_DRIFT_TYPE, CONST.DEFAULT_DRIFT_TYPE);
        if (_driftMode == CONST.DRIFT_TYPE2) {isPracticeMode=true;hudController.LapCountText.Text="LAP 0";}
        

        hudController.updatePlayer(transform.eulerAngles.y, transform.position);
        _lapCheck = new bool[_gameController.LapPointList.Count];

		_playCrowdSound = PlayerPrefs.GetInt(CONST.KEY_CROWD_SOUND_STATE, 1);
		ResetLapCheck();

		m_normalizedUserSensitivity = PlayerPrefs.GetFloat(CONST.KEY_STEERING_SENSITIVITY,5.0f)/10.0f;
		UpdateSteeringFactor();
	}

	/// <summary>
	/// Interpolates between 2 and a top value (6.66 with a controller, 10 otherwise) by
	/// sensitivity, then divides by 5. With sensitivity 0.5 and no controller: Lerp(2, 10, 0.5) =
	/// 6, and 6 / 5 = 1.2. With a controller: about 4.33, giving about 0.87.
	/// </summary>
	void UpdateSteeringFactor()
	{	
		float desiredFactor = Mathf.Lerp(2.0f,
								RRInput.AnyActiveController() ? 6.66f : 10.0f,m_normalizedUserSensitivity);

		_steeringFactor = desiredFactor / 5.0f;
	}
	/// <summary>
	/// Makes the skid sound loop for the rest of the race; updateSFX then only changes its volume
	/// and pitch.
	/// </summary>
	void OnGameStart(RREvent evt)
	{
		screecher.loop=true;
		screecher.Play ();
		idleSound.Stop ();
	}
	/// <summary>
	/// Freezes the game through Time.timeScale and mutes every car sound. The null checks allow
	/// this after OnGameEnd has cleared the sound references.
	/// </summary>
	void OnGamePause(RREvent evt)//when pause...
	{
        
        tireSmoke.emit = false;
		float vol = 0;

		if (GetComponent<AudioSource>() != null)
			GetComponent<AudioSource> ().volume = vol;

		if (screecher != null)
			screecher.volume=vol;

		if (blowoff != null)
			blowoff.volume=vol;

		if (idleSound != null)
			idleSound.volume=vol;
			
		Time.timeScale=0;
	}
	/// <summary>
	/// Restores all volumes from the same SFX pref that Start uses, then unfreezes time.
	/// </summary>
	void OnGameResume(RREvent evt)//when resume game...
	{
		float vol = PlayerPrefs.GetFloat(CONST.KEY_SFX_VOLUME_LEVEL,8.0f)*0.1f;

		if (GetComponent<AudioSource>() != null)
			GetComponent<AudioSource> ().volume = vol;

		if (screecher != null)
			screecher.volume=vol;

		if (blowoff != null)
			blowoff.volume=vol;

		if (idleSound != null)
			idleSound.volume=vol;


		Time.timeScale=1;
	}
	/// <summary>
	/// Destroys the helper sound objects and clears their fields. PlayBlowOff and updateMotor test
	/// blowoff before using it.
	/// </summary>
	void OnGameEnd (RREvent evt)
	{
		Destroy(blowoff.gameObject);
		Destroy(idleSound.gameObject);
		Destroy(screecher.gameObject);
		blowoff = null;
		idleSound = null;
		screecher = null;
        if (tireSmoke != null)
        {
            tireSmoke.emit = false;
        }
	}
	/// <summary>
	/// Uses only the engine AudioSource on this object, at a fixed half pitch.
	/// </summary>
	public void OnReplay()//when replay...
	{
		float vol = PlayerPrefs.GetFloat(CONST.KEY_SFX_VOLUME_LEVEL,8.0f)*0.1f;
		GetComponent<AudioSource> ().volume = vol;
		GetComponent<AudioSource> ().pitch = 0.5f;
	}
	/// <summary>
	/// Banks any drift still pending as driftScore × driftCombo. Before that it cancels every
	/// self-repeating or delayed Invoke so nothing scores or updates the HUD afterwards.
	/// </summary>
	void Cleanup()//Clean-up and give points to the player if we can.
	{
		stopAutoGear();
		HideCurrentMessage();
		scoringLock = true;
		CancelInvoke("updateSpeedo");
		CancelInvoke("endDrift");
		CancelInvoke("ShowWrongWay");
		CancelInvoke("CalculateNonComboScore");
		CancelInvoke ("startAutoMotorUpdate");
		if (driftCombo > 0 && driftScore > 0)
		{
			_gameController.TotalScore = _gameController.TotalScore + (driftScore * driftCombo);
			hudController.TotalScoreText.Text = _gameController.TotalScore.ToString();
		}
	}

	/// <summary>
	/// Each game state runs its own set of steps. While running, calcEngine runs once inside
	/// updatePhysics for the drive force and once here, so automaticTransmission is checked twice
	/// per step. In countdown only the engine, sound and score run, so the car revs without moving.
	/// </summary>
	void FixedUpdate ()
	{
		if (_gameController.GameCurrentState == GameState.GameCountDown) {
			grounded=true;
			calcEngine ();
			updateSFX ();
			updateScore ();
			
		}
		if (_gameController.GameCurrentState == GameState.GameRunning) { //Physics.
			grounded = true;
			updatePhysics ();
			calcEngine ();
			updateWheels ();
			updateSFX ();
			updateScore ();
            Check_If_Car_Is_Flipped();
		}
		if (_gameController.GameCurrentState == GameState.GameFinished) { //Run when game is over, to keep physics going for a bit.
			grounded = true;
			updatePhysics ();
			calcEngine ();
			updateWheels ();
			updateSFX ();
		}
		if (_gameController.GameCurrentState == GameState.GameReplay) {
			updateWheels ();
		}
	}
	/// <summary>
	/// Shows twice the speed with the cast done first: mySpeed 12.7 gives (12) × 2 = 24. It
	/// re-invokes itself every 0.5 s until Cleanup cancels it, and topSpeed keeps the largest value
	/// shown.
	/// </summary>
	void updateSpeedo()
	{
		int temp = ((int)mySpeed * 2);
		if (temp < 0)
			temp = 0;
        hudController.SpeedoText.Text = temp.ToString();
		Invoke("updateSpeedo", 0.5f);
        if (topSpeed < temp)
        {
            topSpeed = temp;
        }
	}
	/// <summary>
	/// Runs after input reading has updated horizontal, so the body roll uses this frame's
	/// steering.
	/// </summary>
	void LateUpdate()
	{
		if (_gameController.GameCurrentState == GameState.GameRunning) { //Physics.
			checkInput();
			currentTrackDirection = Vector3.Slerp(currentTrackDirection, targetTrackDirection, Time.deltaTime);
			
			Vector3 localTrackDirection = transform.InverseTransformDirection(currentTrackDirection);
			
			// Angle in degrees between the car's forward axis and the smoothed track direction,
			// from -180 to 180. Beyond ±130 the car counts as facing the wrong way; a track
			// direction straight behind gives 180. Each change is handled once through isWrongWay.
			float angle = Mathf.Atan2(localTrackDirection.x, localTrackDirection.z) * Mathf.Rad2Deg;
			myAngle = GameUtil.ClampAngle(angle, -360, 360);
			hudController.UpdateAngleMeter(myAngle);
			// Code for detecting car orientation related to track direction
			if (myAngle > 130f || myAngle < -130f)
			{
				if (!isWrongWay)
				{
					isWrongWay=true;
					ShowWrongWay();
				}
			}
			else
			{
				if (isWrongWay)
				{
					isWrongWay=false;
					HideWrongWay();
				}
			}
		}

		if (_gameController.GameCurrentState == GameState.GameFinished) { //Run when game is over.
			checkInput();
		}

		UpdateSteeringFactor();

		// Twice the speed as a fraction of CONST.CAR_MAX_POSSIBLE_SPEED, clamped to 0–1. Roll
		// limit and stiffness both scale with it, so a stopped car does not roll.
		speedFactor = Mathf.Clamp01( mySpeed * 2.0f / CONST.CAR_MAX_POSSIBLE_SPEED);

		maxAngleLimit = (RRInput.AnyActiveController() ? 
						                                CONST.MAX_SUSPENSION_SIDE_CONTROLLER 
						                              : CONST.MAX_SUSPENSION_SIDE_TILT) * speedFactor;

		// Steering times the speed-scaled limit and the steering factor, pulled back toward 0 by
		// the stiffness, gives the roll on carBody's z axis.
		wantedAngle = maxAngleLimit * horizontal * _steeringFactor;

		wantedAngle = Mathf.Lerp(wantedAngle,0.0f,(RRInput.AnyActiveController() ? CONST.STIFFNESS_SIDE_CONTROLLER : CONST.STIFFNESS_SIDE_TILT) * speedFactor );
		carBody.eulerAngles = new Vector3 (carBody.eulerAngles.x, carBody.eulerAngles.y, wantedAngle);
	}
	private void setUpWheels()
	{
		wheelT[0] = GameObject.Find("wheel_FL_mesh").transform;
		wheelT[1] = GameObject.Find("wheel_RL_mesh").transform;
		wheelT[2] = GameObject.Find("wheel_FR_mesh").transform;
		wheelT[3] = GameObject.Find("wheel_RR_mesh").transform;

        frontLeftSteer = SetupSteerWheel(wheelT[0]);
        frontRightSteer = SetupSteerWheel(wheelT[2]);
	}

    /// <summary>
    /// Inserts a new parent at the wheel's pose between the wheel and its old parent. Steering yaw
    /// goes on this pivot while the mesh keeps spinning on its own axis, so the two rotations do
    /// not mix.
    /// </summary>
    private GameObject SetupSteerWheel(Transform wheelTransform)
    {
        GameObject _steeredWheel = new GameObject(wheelTransform.name + " Steer Column");
        _steeredWheel.transform.position = wheelTransform.position;
        _steeredWheel.transform.rotation = wheelTransform.rotation;
        _steeredWheel.transform.parent = wheelTransform.parent;
        wheelTransform.parent = _steeredWheel.transform; 
        return _steeredWheel;
    }

    /// <summary>
    /// Front pivots yaw up to 40° at full steering. Every mesh turns by speed / wheelRadius radians
    /// per second, converted to degrees per frame.
    /// </summary>
    private void updateWheels ()
    {
        if (_gameController.GameCurrentState == GameState.GameRunning) {
            frontLeftSteer.transform.localEulerAngles = new Vector3(0,horizontal * 40,0);
            frontRightSteer.transform.localEulerAngles = new Vector3(0,horizontal * 40,0);

            wheelT [0].Rotate(-Vector3.left * (mySpeed / wheelRadius) * Time.deltaTime * Mathf.Rad2Deg);
            wheelT [1].Rotate(-Vector3.left * (mySpeed / wheelRadius) * Time.deltaTime * Mathf.Rad2Deg);
            wheelT [2].Rotate(-Vector3.left * (mySpeed / wheelRadius) * Time.deltaTime * Mathf.Rad2Deg);
            wheelT [3].Rotate(-Vector3.left * (mySpeed / wheelRadius) * Time.deltaTime * Mathf.Rad2Deg);
        }
        else
        {
            wheelT [0].Rotate(-Vector3.left * (mySpeed / wheelRadius) * Time.deltaTime * Mathf.Rad2Deg);
            wheelT [1].Rotate(-Vector3.left * (mySpeed / wheelRadius) * Time.deltaTime * Mathf.Rad2Deg);
            wheelT [2].Rotate(-Vector3.left * (mySpeed / wheelRadius) * Time.deltaTime * Mathf.Rad2Deg);
            wheelT [3].Rotate(-Vector3.left * (mySpeed / wheelRadius) * Time.deltaTime * Mathf.Rad2Deg);
        }
	}

	void setEnableUserInput(bool state)//Allow user input.
	{
		queryUserInput=state;
	}
	void updateSFX()//Update Engine/Skid/Blowoff sounds.
	{
		// Skid volume is (0.4 + 0.1 × slip) × the SFX pref. Slip 3 at pref 0.8 gives 0.56. Smoke
		// starts only above slip 5.
		float sSpeed = Mathf.Abs(slideSpeed);
		if (sSpeed > 2.0f && grounded) {//Skid
			float volume = PlayerPrefs.GetFloat(CONST.KEY_SFX_VOLUME_LEVEL,8.0f)*0.1f;
			screecher.volume = (0.4f + (0.1f * sSpeed))*volume;
			screecher.pitch = 0.7f + (0.01f * sSpeed);
			if (sSpeed > 5.0f) {
				tireSmoke.emit = _emitTireSmoke;
			}
		} else {
			screecher.volume = 0;
			tireSmoke.emit = false;
		}

		//Regular engine sounds
		float engine = (0.5f + 0.2f * motor + 0.8f * engineRPM / maxRPM);
		if (engine < 0.0f)
			engine = -engine;
		if (gear == 0) {
			// If in neutral
			GetComponent<AudioSource>().pitch = 0.7f + 0.05f * mySpeed;
		} else {
			// gears 
			GetComponent<AudioSource>().pitch = engine;
		}
	}


	/// <summary>
	/// The setter stores raw input, but the getter returns it multiplied by _steeringFactor, so a
	/// set followed by a get does not return the same value.
	/// </summary>
	public float Steer {//The degree that the wheel is turned
		set {
			horizontal = value;
		}
		get {
			return horizontal * _steeringFactor;
		}
	}      

	public float MySpeed {
		get { 
			return mySpeed;
		}
		set { 
			mySpeed=value;
		}
	}

	public bool UpGear {
		get{
			return upGear;
		}
		set{
			upGear=value;
		}
	}
	public void stopAutoGear()
	{
		gearIndex=0;
	}
	/// <summary>
	/// Ramps throttle one step per CONST.AUTO_UPDATE_INTERVAL: gearIndex 1 gives motor 1/7 × 1.5,
	/// and gearIndex 7 gives 1.5. The chain stops once gearIndex reaches 7. Going down, it only
	/// lowers gearIndex and reschedules, leaving motor as stopAutoMotorUpdate set it.
	/// </summary>
	public void startAutoMotorUpdate()
	{
		if(upGear){
			if(gearIndex<=6){
				gearIndex++;
				updateMotor((1.0f/7.0f*gearIndex),false);
				CancelInvoke ("startAutoMotorUpdate");
				Invoke ("startAutoMotorUpdate",CONST.AUTO_UPDATE_INTERVAL);
			}
		} else {
			if(gearIndex>0){
				gearIndex--;
				CancelInvoke ("startAutoMotorUpdate");
				Invoke ("startAutoMotorUpdate",CONST.AUTO_UPDATE_INTERVAL);
			}
		}
	}
	/// <summary>
	/// Cuts throttle to 0 right away, which also schedules the blow-off sound, then starts the
	/// downward ramp with gearIndex kept within 0–7.
	/// </summary>
	public void stopAutoMotorUpdate()
	{
		CancelInvoke ("startAutoMotorUpdate");
		UpGear=false;
		gearIndex--;
		gearIndex = Mathf.Clamp(gearIndex,0,7);
		updateMotor(0.0f,true);
		Invoke ("startAutoMotorUpdate",CONST.AUTO_UPDATE_INTERVAL);


	}
	/// <summary>
	/// Throttle is scaled by 1.5, so a full press of 1 gives motor 1.5. On release the blow-off
	/// plays one second later, but only while the blowoff object still exists.
	/// </summary>
	public void updateMotor(float dm,bool touchEnd)//Called whenever the gas pedal is being pressed or reversed. Can be slowly increased.
	{
		motor = dm*1.5f;
		if (touchEnd && blowoff) {
			Invoke ("PlayBlowOff",1.0f);
		}
	}
	void PlayBlowOff()
	{
		if (blowoff) {
			blowoff.Play();
		}
	}
	public void updateBreak(bool db)//The handbrake
	{
		ebrake = db;		
	}
	/// <summary>
	/// An active controller takes priority, then the accelerometer, then keys and axis. Action4 and
	/// Action5 force full left or right steering before the analog axis is read.
	/// </summary>
	void checkInput() //Just check to see what keys the user is pressing.
	{		
		Vector3 accel=Input.acceleration;

		if (RRInput.AnyActiveController()) {
			if(RRInput.Instance.GetKey(RRInput.eKey.Action4)) SteerInput(-1f);
			else if(RRInput.Instance.GetKey(RRInput.eKey.Action5)) SteerInput(1f);
			else SteerInput(RRInput.Instance.GetAxis(RRInput.eAxis.Axis0));
			
		} else if(SystemInfo.supportsAccelerometer)
        {
            // Tilt inside ±deadZone (0.05) counts as straight. Tilt outside it is used as-is
            // without the smoothing of SteerInput.
            if (accel.x > deadZone || accel.x < -deadZone)
            {
                horizontal = accel.x;
            }
            else
            {
                horizontal = 0;
            }
            hudController.updatePlayer(transform.eulerAngles.y, transform.position);
        } else {
			if(RRInput.Instance.GetKey(RRInput.eKey.Action4)) SteerInput(-1f);
			else if(RRInput.Instance.GetKey(RRInput.eKey.Action5)) SteerInput(1f);
			else SteerInput(RRInput.Instance.GetAxis(RRInput.eAxis.Axis0));
		}
	}

	public void SteerInput(float value)
	{
		// Eases toward the target by deltaTime × CONST.INPUT_SMOOTH_FACTOR each frame, so a key
		// press reaches full lock over several frames.
		horizontal = Mathf.Lerp( horizontal, value, Time.deltaTime * CONST.INPUT_SMOOTH_FACTOR );
		hudController.updatePlayer(transform.eulerAngles.y, transform.position);
	}

	/// <summary>
	/// Computes speed and slip from the Rigidbody, then applies drive, braking, steering torque and
	/// a lateral grip force. The code calls relativeVelocity "forward", but it is transform.right,
	/// which is why the dot product below gives sideways slip.
	/// </summary>
	private void updatePhysics()//Handling all of the physics here for the car.
	{
       
		//forward vector of the car
		Vector3 relativeVelocity = myTransform.right;

		//velocity vector of the car
		Vector3 tempVelocity = myBody.velocity;
		Vector3 otherVelocity = new Vector3(tempVelocity.x, 0.0f, tempVelocity.z); //this is exactly the same as above but saved into a separate variable to not screw up the main function.
        
        //vector pointing in the direction the car is facing, to help determine reverse
		Vector3 refForward=transform.TransformDirection(Vector3.forward);
		Vector3 relativeForward = Vector3.Normalize(new Vector3(refForward.x,0.0f,refForward.z));
		slideSpeed =  Vector3.Dot(relativeVelocity, otherVelocity);//get the slide speed        
		// Speed ignores vertical velocity. wheelRPM below uses the full 3D velocity, scaled by 30.
		mySpeed = otherVelocity.magnitude;
		Vector3 tempDir = myTransform.up; //get the cars up direction
		wheelRPM = tempVelocity.magnitude*60*.5f;//calculate the wheelRPM
        // Mathf.Sign returns 1 for 0, so a car at rest counts as moving forward.
        rev = Mathf.Sign(Vector3.Dot(otherVelocity, relativeForward));//if we are in reverse, then this is going to be a negative number, used with wheelRPM

		if(gear == 0)//if we are in neutral
		{
			if (rev > 0 || mySpeed < 0.5f)//and we are going the right direction
			{
				if(brake > 0.1f)//give us the very first first gear
					gear = 1;
			}
		}
		
		//Final force
		Vector3 DriveForce = relativeForward * calcEngine ();	//calculate the amount of torque needed to get the car moving	     
        float brakeAmount = brake;//get the brake amount
        if (brakeAmount > 1.0f) brakeAmount = 1.0f;//if it is greater than 1, then just make it 1.
        // Pushes directly against the horizontal velocity with up to mass × maxBrakeAccel, since
        // the brake amount is capped at 1.
        brakeForce = -otherVelocity.normalized * brakeAmount * GetComponent<Rigidbody>().mass * maxBrakeAccel;// Calculate the braking

        if (grounded) //always "steer" my car so that it's easier for the player
        {	//then apply the following forces
			myBody.AddForce(DriveForce + brakeForce);//speed us up or slow us down

			// Turn force grows with speed: steering 0.5 at speed 20 gives 0.5. Min caps only
			// positive values at 1. Below rev 0.1 (reverse) the sign flips so steering feels
			// natural when backing up.
			float horForce = horizontal * (mySpeed * 0.05f);//get how much force should be applied to turn our car horizontally
			horForce = Mathf.Min(horForce, 1.0f);//make sure this is never above 1, and if it is, then just set it to 1
			if(rev < 0.1f)//if we are in reverse
			{
				horForce = -horForce;//temporarily flip it
			}
			UpdateSteeringFactor();
            Vector3 Torque = tempDir * turnSpeed * horForce * myMass * 100 * _steeringFactor;//update torque form our wheels being turned this amount
			myBody.AddTorque(Torque);//do the turning

			float wGrip;//some wheel grip to help steer
			// Low speed doubles the grip to help the car turn. With the handbrake above speed 10,
			// grip drops to a tenth, which lets the rear slide out into a drift.
			if (mySpeed < 11.0f)//if we are under 11 KM/H
				wGrip = 2.0f;//set our wheels grip to x2
			else
				wGrip = wheelGrip;
			if (ebrake && mySpeed > 10.0f)//if we are braking, and our speed is greater than 10 Km/H
			{
				wGrip = wGrip * .1f;//cut it down to 1/10 the force
			}			
			// Pushes against the sideways slip along the right axis, in proportion to mass and
			// grip. It cancels part of the slide each step instead of stopping it at once.
			Vector3 SlipForce = relativeVelocity * (-slideSpeed * myMass * wGrip);//set our slip force
			myBody.AddForce(SlipForce);//apply it
		}
	}

	/// <summary>
	/// Returns early while wrong-way, locked or replaying, so no drift can start in those states.
	/// Otherwise it moves driftState by slip, then raises driftCombo from the speed, angle and zone
	/// counters. A counter replaces the multiplier only if it is larger.
	/// </summary>
	void updateScore()//Drifting and scoring logic
    {
		if(isWrongWay || scoringLock || _gameController.GameCurrentState == GameState.GameReplay)
		{
			return;
		}
		slideSpeed = Mathf.Abs (slideSpeed); // convert the number into a positive so we don't have to worry about negative numbers.
		//Update the drift state based on the current drift
		if (slideSpeed > DRIFT_CUTOFF) //If we are drifting...
        {			
			// Starting a drift also starts the Recorder. StopDrifting, endDrift and
			// CalculateNonComboScore stop it again.
			if(driftState == DriftState.DriftNone && !isWrongWay)//and not in drift mode, and not going the wrong way, then start the drift
			{
				driftState = DriftState.DriftStarted;//start the drift
				recRef.startRecording();//start recording
			}
			else if(driftState == DriftState.DriftStarted && driftCombo>1)
			{
				// Slip is added to the score each step only once a bonus has pushed the multiplier
				// above 1. A new BONUS message is made only when the shown one differs or the
				// combo type changed.
				driftScore = driftScore + (int)slideSpeed;
				if(comboMsgpack==null||comboMsgpack!=currentMsg||comboMsgpack.msgToShow!=currentCombo.ToString()) //Not the same msg box.
				{
					comboMsgpack=new MessagePack();
					comboMsgpack.msgKey=MessageKey.BONUS;
					comboMsgpack.msgToShow = currentCombo.ToString();
					comboMsgpack.msgPriority = MessagePriority.Priority1;
					comboMsgpack.msgDisplayTime = CONST.DISPLAY_DELAY;
					comboMsgpack.msgAutoUpdate=true;
					comboMsgpack.msgAutoClear=false;
					ShowMessage(comboMsgpack);//show our drift combo multiplier
				}
			}
			else if(driftState == DriftState.DriftStage1)//stop the clean drift countdown
			{
				driftState = DriftState.DriftStarted;
				CancelInvoke("endDrift");
			}
		}
        else if(driftState == DriftState.DriftStarted)//if the drift has started
		{//set the next state to stage1, which will start the countdown to finish the combo.
			// Slip fell below the cutoff, so the combo gets CONST.COMBO_DELAY to resume before
			// endDrift banks it. Any earlier pending endDrift is cancelled first.
			driftState = DriftState.DriftStage1;
			CancelInvoke("endDrift");
			Invoke("endDrift", CONST.COMBO_DELAY);
		}
		else
		{
			if (driftState != DriftState.DriftStage1 )
			{
				if(zoneState == ZoneState.ZoneActive)
					zoneState = ZoneState.ZoneNone;
			}
		}

        if(driftState != DriftState.DriftNone)//if we are drifting
        {
			//get our current speed
			if (mySpeed*2.0f > CONST.SPEED_MIN)//if it is greater than the minimum speed
			{
				// Integer division rounds down before RoundToInt: if twice the speed is 35 over
				// CONST.SPEED_MIN, the counter is 35 / 10 = 3.
				int currentSpeed =(int)(mySpeed*2.0f - CONST.SPEED_MIN);
				speedCounter = Mathf.RoundToInt(currentSpeed/10);
				if (speedCounter > driftCombo) //set the combo multi
				{
					driftCombo = speedCounter;
					currentCombo = ComboType.speed_bonus;
				}
			}
			// Angles above 90 wrap by 90, so 100° counts as 10°. Each full 15° beyond
			// CONST.ANGLE_MIN adds one: 45° over gives 3.
			int limitedAngle = (myAngle>90.0f)?(int)myAngle%90:(int)myAngle;
			if (limitedAngle > CONST.ANGLE_MIN)//if it is greater than the minimum angle
			{
				int currentAngle = (int)(limitedAngle-CONST.ANGLE_MIN);
				angleCounter = Mathf.RoundToInt(currentAngle/15);
				if (angleCounter > driftCombo) //set the combo multi
				{
					driftCombo = angleCounter;
					currentCombo = ComboType.style_bonus;
				}
			}
			if (zoneState == ZoneState.ZoneActive)
			{
				// Multiplier equals the whole seconds spent in the drift zone, rounded: 2.6 s
				// gives 3.
				zoneCounter = Mathf.RoundToInt(Time.time - zoneStartTime);
				if (zoneCounter > driftCombo) //set the combo multi
				{
					driftCombo = zoneCounter;
					currentCombo = ComboType.bonus_zone;
				}
			}

			// Without a bonus the drift scores at ×1. Each step restarts the 1.5 s debounce, so
			// the score is banked only after slipping stops adding to it for that long.
			if(currentCombo == ComboType.no_combo && driftState==DriftState.DriftStarted)
			{
				driftCombo=1;
				driftScore=driftScore+(int)slideSpeed; //just increase the score.
				displayNonComboScore(driftCombo,driftScore);
			}
        }
    } 

	/// <summary>
	/// Called on collisions. It warns that points were lost only when a bonus combo had built up a
	/// score, then throws the whole drift away without banking it.
	/// </summary>
	private void cancelDrift()//we have to cancel out the drift for some reason
	{
		int tempScore = driftCombo * driftScore;//calculate the temp score
		
		if (tempScore > 0 && !isWrongWay && currentCombo != ComboType.no_combo)//if we have some points accumulated
		{
			MessagePack pointsLost = new MessagePack();
			pointsLost.msgKey=MessageKey.POINT_LOST;
			pointsLost.msgToShow =HUDMessages.PointsLost;
			pointsLost.msgPriority = MessagePriority.Priority4;
			pointsLost.msgDisplayTime = CONST.DISPLAY_DELAY;
			pointsLost.msgAutoUpdate=false;
			pointsLost.msgAutoClear=true;
			ShowMessage(pointsLost);//display the message
		}
		StopDrifting();	
	}

	private void StopDrifting()//clean up drift
	{
		recRef.stopRecording();
		driftState = DriftState.DriftNone;//set these back to their defaults
		currentCombo = ComboType.no_combo;		
		zoneState = ZoneState.ZoneNone;
		driftScore = 0;
		driftCombo = 1;
		zoneStartTime = 0;
		
	}

	/// <summary>
	/// Runs CONST.COMBO_DELAY after slip drops, and acts only if the drift is still in Stage1.
	/// ShowMessage calls UpdateMessage at once, and for a COMBO message that adds driftScore ×
	/// driftCombo to the total, so the reset to 0 must come after ShowMessage.
	/// </summary>
	private void endDrift()//end the drift
    {
		// We know we are no longer drifting, so that means it's time to show points, or reset them back to 0
		
		if (driftState == DriftState.DriftStage1)//if we are in the 1st stage of the finish, then we know the drift has ended
		{
			if (driftScore > 1 && currentCombo != ComboType.no_combo)//if we have some points awarded for the drift
			{
				// bestCombo records the largest banked product, not the multiplier alone: score
				// 200 at ×3 gives 600.
				if(bestCombo < driftCombo*driftScore)
				{
					bestCombo = driftCombo*driftScore;
				}
				//Add up the score
				driftState = DriftState.DriftNone;
				CancelInvoke("endDrift");
				
				//announce new combo event.
				MessagePack combo = new MessagePack();
				combo.msgKey=MessageKey.COMBO;
				combo.msgToShow =HUDMessages.Combo;
				combo.msgPriority = MessagePriority.Priority2;
				combo.msgDisplayTime = CONST.DISPLAY_DELAY;
				combo.msgAutoUpdate=false;
				combo.msgAutoClear=true;
				ShowMessage(combo);
                // The crowd sound prefab is parented to the main camera so it follows the view. It
                // plays only when the banked product reaches CONST.COMBO_SOUND_THES and the
                // crowd-sound pref is 1.
                if( (driftCombo * driftScore) >= CONST.COMBO_SOUND_THES && _playCrowdSound == 1)//if combo goes above threshold, play crowd sound
                {
                    GameObject tempGameObject;
                    tempGameObject = (GameObject)Instantiate(Resources.Load("Prefabs/InGame/ComboSound"));
                    tempGameObject.transform.position = Camera.main.transform.position;
                    tempGameObject.transform.parent = Camera.main.transform;
                }
				driftScore = 0;
				driftCombo = 1;
				recRef.stopRecording();
			}
		}
		currentCombo = ComboType.no_combo;
		zoneState = ZoneState.ZoneNone;
		zoneStartTime = 0;	
	}

    /// <summary>
    /// A new message replaces the current one only if its priority is at least as high and its text
    /// differs, which stops the same message from restarting. It clears the old one first, which
    /// also clears scoringLock, then applies the new message's effects through UpdateMessage and
    /// schedules the auto-clear.
    /// </summary>
    private void ShowMessage(MessagePack newMsg)//Show message...
    {
        //if no msg is being displayed, and if the new msg is given higher priority, and both are not the same.(to avoid duplicate)
        if (currentMsg == null || (newMsg.msgPriority >= currentMsg.msgPriority && newMsg.msgToShow != currentMsg.msgToShow))
        {           
            HideCurrentMessage();//hide current message
    		currentMsg=newMsg;
            CancelInvoke("UpdateMessage");//cancel the auto update
            CancelInvoke("HideCurrentMessage");
			hudController.ShowMessage(newMsg.msgToShow);
			UpdateMessage();          
            if(newMsg.msgAutoClear)//if this message requires autoclear
			{
                Invoke("HideCurrentMessage",newMsg.msgDisplayTime);//auto clear after a delay
			}
        }
    }

    /// <summary>
    /// Each message key changes the HUD and score state. BONUS shows the running multiplier and
    /// repeats every 0.2 s while it stays current. COMBO adds the product to the total once.
    /// POINT_LOST, OFF_TRACK and WRONG_WAY lock scoring, and the last two also reset the drift.
    /// </summary>
    private void UpdateMessage()//Update the message on HUD...
    {
        if (currentMsg == null)//if we don't have a message to display, return
            return;

        int tempScore = driftCombo * driftScore;//calculate the temp score

        if(currentMsg.msgKey == MessageKey.BONUS)//if the msg is of type bonus...
        {
            hudController.ScoreText.Text = string.Empty;
            hudController.DriftText.Text = "x" + driftCombo.ToString() + " MULTIPLIER";
            hudController.CurrentScoreText.Text = tempScore.ToString();
        }
        
        if(currentMsg.msgKey == MessageKey.COMBO)//if the msg is of type combo...
		{
            hudController.DriftText.Text = string.Empty;
            hudController.CurrentScoreText.Text ="0";
            hudController.ScoreText.Text = tempScore.ToString();

           //update total score
            _gameController.TotalScore = _gameController.TotalScore + (driftScore * driftCombo);
            hudController.TotalScoreText.Text = _gameController.TotalScore.ToString();
		}

        if (currentMsg.msgKey == MessageKey.POINT_LOST)//if the msg is of type point lost...
        {
            scoringLock=true;
			hudController.CurrentScoreText.Text ="0";
            hudController.ScoreText.Text = tempScore.ToString();
        }

        if (currentMsg.msgKey == MessageKey.OFF_TRACK)//if it's off track...
        {
            scoringLock=true;
            if (tempScore > 0)
            {
	            hudController.CurrentScoreText.Text ="0";
				hudController.ScoreText.Text = tempScore.ToString();
            }
			StopDrifting();
        }
        
        if (currentMsg.msgKey == MessageKey.WRONG_WAY)//if it's the wrong way speeding...
        {
			scoringLock=true;
			StopDrifting();
        }

        if (currentMsg.msgAutoUpdate)//if autoupdate is required...
        {
            // Only BONUS sets msgAutoUpdate, so only the multiplier display keeps refreshing until
            // HideCurrentMessage cancels it.
            Invoke("UpdateMessage", 0.2f);
        }
    }

    /// <summary>
    /// Clears scoringLock as well as the HUD, so an auto-cleared POINT_LOST or OFF_TRACK message
    /// re-enables scoring once its display time ends.
    /// </summary>
    private void HideCurrentMessage()//Hide eveything on the HUD...
    {
        scoringLock = false;
        currentMsg = null;
        hudController.ScoreText.Text = string.Empty;
        hudController.DriftText.Text = string.Empty;
        hudController.CurrentScoreText.Text = "0";    
        hudController.HideCurrentMessage();
        CancelInvoke("UpdateMessage");            
    }

	/// <summary>
	/// The parameters hide the fields of the same names, but both callers pass the fields, so the
	/// shown score is the live product.
	/// </summary>
	private void displayNonComboScore(int driftCombo,int driftScore)
	{
		int tempScore = driftCombo * driftScore;//calculate the temp score
		
		hudController.CurrentScoreText.Text =tempScore.ToString();
		CancelInvoke("CalculateNonComboScore");
		Invoke("CalculateNonComboScore",1.5f);
	}

    /// <summary>
    /// Banks the plain ×1 drift only if no bonus started in the meantime. A bonus combo is banked
    /// by endDrift instead.
    /// </summary>
    private void CalculateNonComboScore()//add the non combo score to the total
    {
        if (driftScore > 0 && currentCombo == ComboType.no_combo)
		{
			recRef.stopRecording();
			hudController.CurrentScoreText.Text ="0";
			_gameController.TotalScore = _gameController.TotalScore + (driftScore * driftCombo);
			hudController.TotalScoreText.Text = _gameController.TotalScore.ToString();
			driftScore = 0;
        }
    }
	
	/// <summary>
	/// Cancels any pending endDrift so the combo cannot bank while facing backwards. This message
	/// never auto-clears and stays until HideWrongWay.
	/// </summary>
	private void ShowWrongWay()//show the wrong way message
	{
		scoringLock = true;
		CancelInvoke("endDrift");
		
		MessagePack wrongWay = new MessagePack();
		wrongWay.msgKey = MessageKey.WRONG_WAY;
		wrongWay.msgToShow = HUDMessages.WrongWay;
		wrongWay.msgPriority = MessagePriority.Priority6;
		wrongWay.msgDisplayTime = CONST.DISPLAY_DELAY;
		wrongWay.msgAutoUpdate = false;
		wrongWay.msgAutoClear = false;
		ShowMessage(wrongWay);
	}

	private void HideWrongWay()
	{
		scoringLock = false;
		HideCurrentMessage();
	}
	
	/// <summary>
	/// Cancels the pending endDrift. Through UpdateMessage the OFF_TRACK key then resets the drift,
	/// so its points are dropped.
	/// </summary>
	private void ShowOffTrack()
	{
		CancelInvoke("endDrift");
		
		MessagePack offTrack = new MessagePack();
		offTrack.msgKey = MessageKey.OFF_TRACK;
		offTrack.msgToShow = HUDMessages.OffTrack;
		offTrack.msgPriority = MessagePriority.Priority5;
		offTrack.msgDisplayTime = CONST.DISPLAY_DELAY;
		offTrack.msgAutoUpdate = false;
		offTrack.msgAutoClear = true;
		ShowMessage(offTrack);
	}

	/// <summary>
	/// Shifts up above shiftUpRPM until gear 4 (numberOfGears-1), and down below shiftDownRPM until
	/// gear 1. With the defaults, 5500 and 2500.
	/// </summary>
	private void automaticTransmission()
	{
        if (gear > 0) // if we are going forwards
        {
			
            if (engineRPM > shiftUpRPM && gear < (numberOfGears-1)) // if the engine RPM is above the shift up RPM and the current gear is not the highest gear (remember first gear is index 0 in this case NOT 1)
            {
                gear++; // increase the gear by 1
            }

            if (engineRPM < shiftDownRPM && gear > 1) // if the engine RPM is below a certain amount...
            {
                gear--; // decrease the gear by 1
            }
        }
	}

	private void manualTransmission()
	{
	}
	
	/// <summary>
	/// Returns the forward drive force for updatePhysics and updates engineRPM for sound and
	/// shifting. Off the ground or in neutral, RPM moves freely and no force is applied.
	/// </summary>
	private float calcEngine()//do we have enough power to move forwards or backwards?
    {
		if (gear == -1 && mySpeed > 10.0f)//if we are in reverse gear, but we are going too fast
        {
           motor = 0.0f; // you can't stop on a penny.................
        }

        //if we are not on the ground, or if we are in neutral...
        if (!grounded || gear == 0)//we are not on the ground, therefore there is no gear ratio, otherwise you would be able to fly like superman
        {
            //find the engine RPM in this scenario and clamp it off so it stays between the idle and maximum
            engineRPM += ((motor - 0.3f) * 25000) * Time.deltaTime;
			// Free revving moves RPM by (motor - 0.3) × 25000 per second. At a 0.02 s step, full
			// throttle 1.5 gives +600 and no throttle gives -150, kept between 700 and 6000.
			engineRPM = Mathf.Clamp(engineRPM, minRPM, maxRPM);
            return 0;//return 0 for the torque.
        }
		
        if (automaticGearbox == true)//if automatic gear box is on
        {
            automaticTransmission();// do stuff
        }
        else // if not
        {
            manualTransmission(); //do things
        }
        // RPM = speed of the wheels times the gear ratio times the final drive ratio
        engineRPM = (wheelRPM * gearRatios[gear]) * finalDriveRatio; // calc the new engine RPM

		//make sure our engine doesn't go below idle RPM while in gear
		if(engineRPM < minRPM)
		{
			engineRPM = minRPM;
		}

		//now calculate our torque, make sure our engine is able to put out the amount of speed that we are requesting...
		if (engineRPM < maxRPM)//if our engine can still put out more speed...
		{
            // calc torque - this is the calculated Torque Multiplier all in one
			float engineChar = ((CONST.TORQUE_MULTI_1 * (engineRPM / maxRPM)) - 1);
			float calcTorque = CONST.TORQUE_MULTI_2 * (-(engineChar * engineChar) + CONST.TORQUE_ADD_1);
            // Gear and final drive ratios turn torque into force at the tyre radius. With the
            // field defaults in gear 1, speed 10 gives wheelRPM 300 and engine RPM 300 × 1.78 ×
            // 3.40 ≈ 1816.
            float finalRatios = ((gearRatios[gear] * finalDriveRatio)) / wheelRadius;

			// final calculation - engine torque * torque multiplied based on rpm * gear ratios
			return (motor * maxTorque * calcTorque * finalRatios); //return this speed and request more RPM if applicable
        }
		else//if our engine is at the max RPM
		{
			return 0;//just don't do anything
		}
    }

    /// <summary>
    /// A roll (local z angle) between 80° and 280° counts as flipped. After more than 5 s in that
    /// range the GameController resets the car. Any upright moment restarts the count.
    /// </summary>
    private void Check_If_Car_Is_Flipped()
    {
        if (transform.localEulerAngles.z > 80.0f && transform.localEulerAngles.z < 280.0f)
        {
            resetTimer += Time.deltaTime;
        }

        else
            resetTimer = 0.0f;

        if (resetTimer > resetTime)
        {
            resetTimer = 0.0f;
            _gameController.ResetToNearestSpawnPoint();//reset to the center

        }
    }

	/// <summary>
	/// The loop length comes from LapPointList, so the list must not grow after Start has sized
	/// _lapCheck.
	/// </summary>
	void ResetLapCheck()
	{
		for(int i=0;i<_gameController.LapPointList.Count;i++)
			_lapCheck[i]=false;
	}

	/// <summary>
	/// The first point (index 0) can always be marked. Any other point is marked only if the one
	/// before it is marked, so points skipped or taken out of order do not count.
	/// </summary>
	void MarkLapCheckPoint(GameObject obj)
	{
		int index = _gameController.LapPointList.IndexOf(obj);
		if(index>-1)
		{
			if(index>0)
			{
				int prev = index-1;
				if(prev>=0)
				{
					if(_lapCheck[prev])
						_lapCheck[index]=true;
				}
			}else //must be first one...
			{
				_lapCheck[index]=true;
			}
		}
	}

	/// <summary>
	/// A lap completes only when every point is marked and the trigger is the first point. Then the
	/// flags reset with index 0 already set, so the next lap starts from it. With three points,
	/// passing 0, 1, 2 and then 0 completes one lap.
	/// </summary>
	bool IsLapComplete(GameObject obj)
	{
		int index = _gameController.LapPointList.IndexOf(obj);

		for(int i=0;i<_gameController.LapPointList.Count ;i++)
		{
			if(!_lapCheck[i])
				return false;
		}

		if(index>0) //must hit first lap check point...
			return false;

		ResetLapCheck();
		_lapCheck[0]=true;

		return true;
	}

	/// <summary>
	/// Exponential smoothing: each call moves the stored value toward the new sample by the factor,
	/// so a factor of 0.1 covers a tenth of the gap.
	/// </summary>
	Vector3 LowPassFilter(Vector3 newSample, float LowPassFilterFactor)//low pass accel
	{
		lowPassValue = Vector3.Lerp (lowPassValue, newSample, LowPassFilterFactor);
		return lowPassValue;
	}

    /// <summary>
    /// While running, any collision cancels the current drift. The only exception is objects on
    /// layer 20 when CONST.LOSE_POINT_RB_HIT is false.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (_gameController.GameCurrentState == GameState.GameRunning)
        {
            if (collision.gameObject.layer == 20 && !CONST.LOSE_POINT_RB_HIT)
            {//Doesn't lose point when hitting road.
                return;
            }
            cancelDrift();
        }
    }

	void OnTriggerEnter(Collider other)
	{
		if (_gameController.GameCurrentState == GameState.GameRunning) {
			if (other.gameObject.layer == 12) {
			
				CheckPoint cp = other.gameObject.GetComponent (typeof(CheckPoint)) as CheckPoint;
				// Sets the direction that LateUpdate eases toward for its wrong-way check.
				targetTrackDirection = cp.trackDirection;
			}
		
			
			// The start time is taken only on first entry, so overlapping zone triggers do not
			// restart the zone bonus timer.
			if (other.gameObject.layer == 13 && zoneState == ZoneState.ZoneNone) //Entering the drift zone.
			{
				zoneState=ZoneState.ZoneActive;
				zoneStartTime = Time.time;
			}
			
			if (other.gameObject.layer == 18)//Entering the wrong lane.
			{
				if (_gameController.GameCurrentState == GameState.GameRunning)
				{
	                ShowOffTrack();
				}
			}
			if (other.gameObject.layer == 19)//Fell down from track.
			{
				_gameController.ResetToNearestSpawnPoint();
			}
			// Marking the point comes before the completion check, because a lap finishes on the
			// marked first point. Laps are not counted while facing the wrong way.
			if (other.gameObject.layer == 21)//Lap point.
			{
				MarkLapCheckPoint(other.gameObject);
				if(!isWrongWay)
				if(IsLapComplete(other.gameObject))
				{
					currentLap++;
					if(!isPracticeMode)
					{
						hudController.LapCountText.Text=currentLap.ToString()+"/"+totalLap.ToString();
						// With totalLap 2, the lap counter goes from 1 to 2 to 3. On reaching 3 it
						// is stepped back so the HUD shows 2/2, scoring locks and the
						// GameController receives OnGameEnd.
						if(currentLap==(totalLap+1))//Race is finished.
						{
							currentLap--;
							scoringLock=true;
							hudController.LapCountText.Text=currentLap.ToString()+"/"+totalLap.ToString ();
							_gameController.SendMessage("OnGameEnd",new GameEvent(GameEvent.GAME_FINISHED));
						}
					}else//Practice mode.
					{
						hudController.LapCountText.Text="LAP "+currentLap.ToString();
					}
				}
			}



		
		}
	}

	/// <summary>
	/// Leaving a zone clears it in any game state, which ends the zone bonus counter in
	/// updateScore.
	/// </summary>
	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == 13) { 
			zoneState=ZoneState.ZoneNone;
			zoneStartTime=0;
		}
	}

	/// <summary>
	/// Stored as 0 by default, which is DriftNone. Only updateScore, endDrift and StopDrifting
	/// change it.
	/// </summary>
	private enum DriftState
    {
        DriftNone = 0,
        DriftStarted,
        DriftStage1,
    }

	/// <summary>
	/// ZoneActive is set only by entering a zone trigger while ZoneNone. Leaving the trigger,
	/// endDrift, StopDrifting or a non-drifting step resets it.
	/// </summary>
	private enum ZoneState
	{
		ZoneNone = 0,
		ZoneActive,
	};

}
