/*
 * Builds the race HUD and turns the gas and handbrake keys into calls on the car. Awake loads the
 * HUD prefab from Resources and looks up its texts by child name, and the message, angle and map
 * methods write into those texts. Update finds the car lazily, then each frame compares the key
 * states with the previous frame and calls the car only when one changes.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Screens
{
    /// <summary>
    /// The race HUD: the texts of the HUD layout, and the gas and handbrake keys, which it passes
    /// to the car.
    /// </summary>
    public class HUDController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the latest HUD wins.
        /// </summary>
        private static HUDController instance;

        /// <summary>
        /// These are filled in Awake from the HUD, replacing any value set on the component.
        /// </summary>
        public SpriteText LapCountText;
        public SpriteText SpeedoText;
        public SpriteText TotalScoreText;
        public SpriteText ScoreText;
        public SpriteText DriftText;
        public SpriteText CurrentScoreText;
        private SpriteText messageText;
        private SpriteText angleText;
        private SpriteText mapText;
        private GameObject hud;
        private carController car;
        private bool gasHeld;
        private bool brakeHeld;

        public static HUDController GetInstance()
        {
            return instance;
        }

        void Awake()
        {
            instance = this;
            // The HUD must exist before the lookups below, which search its children by name.
            hud = Instantiate(Resources.Load("Prefabs/InGame/HUD")) as GameObject;
            LapCountText = FindText("LAP_COUNT");
            SpeedoText = FindText("SPEEDO");
            TotalScoreText = FindText("TOTAL_SCORE");
            ScoreText = FindText("SCORE");
            DriftText = FindText("DRIFT");
            CurrentScoreText = FindText("CURRENT_SCORE");
            messageText = FindText("MESSAGE");
            angleText = FindText("ANGLE");
            mapText = FindText("MAP");
        }

        private SpriteText FindText(string textName)
        {
            return GameUtil.FindChildByName(hud, textName).GetComponent<SpriteText>();
        }

        public void ShowMessage(string message)
        {
            messageText.Text = message;
        }

        public void HideCurrentMessage()
        {
            messageText.Text = string.Empty;
        }

        public void UpdateAngleMeter(float angle)
        {
            // Rounded to the nearest whole number, so an angle of 14.6 shows 15.
            angleText.Text = Mathf.RoundToInt(angle).ToString();
        }

        /// <summary>Moves the player's mark on the map.</summary>
        public void updatePlayer(float heading, Vector3 position)
        {
            // For example, position (30.4, 0, 89.6) and heading 90.2 show 30,90 @90; height is
            // dropped.
            mapText.Text = Mathf.RoundToInt(position.x) + "," + Mathf.RoundToInt(position.z) + " @" + Mathf.RoundToInt(heading);
        }

        void Update()
        {
            // The car is searched for each frame until one exists, then kept.
            if (car == null)
                car = FindObjectOfType<carController>();
            // With no car or no RRInput, no input is passed on.
            if (car == null || !RRInput.Instance)
                return;
            bool gas = RRInput.Instance.GetKey(RRInput.eKey.Action1);
            // On a new press, the up gear is set and automatic motor updates start; holding the
            // key does not repeat them.
            if (gas && !gasHeld)
            {
                car.UpGear = true;
                car.startAutoMotorUpdate();
            }
            else if (!gas && gasHeld)
            {
                car.stopAutoMotorUpdate();
            }
            // Stored after the checks so the next frame compares with this one.
            gasHeld = gas;
            bool brake = RRInput.Instance.GetKey(RRInput.eKey.Action2);
            // The handbrake is sent on every change, press and release alike.
            if (brake != brakeHeld)
                car.updateBreak(brake);
            brakeHeld = brake;
        }
    }
}
