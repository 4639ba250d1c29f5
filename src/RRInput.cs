/*
 * Turns keyboard, joystick and touch state into named keys and events. Each Update checks touches,
 * joystick buttons, the four navigation directions, OK, cancel and back, then always raises the
 * update event. Each raise uses a fresh eInputEvent whose controller type is Joystick while a
 * joystick is connected and Keyboard otherwise. Only one instance lives: the first survives scene
 * loads and later ones destroy themselves, so bound handlers stay bound across scenes until
 * removed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// App-wide input: keys and the steering axis read from Input, and events for navigation, OK,
/// cancel, the device back key, controller activity, touches and a per-frame update. Handlers
/// share one eInputEvent, so a handler can mark it dirty for the ones after it.
/// </summary>
public class RRInput : MonoBehaviour
{
    public enum eKey
    {
        /// <summary>
        /// Up through Right must keep the numbers 0 to 3, matching eNavDir, because Update casts
        /// one to the other.
        /// </summary>
        Up,
        Down,
        Left,
        Right,
        Ok,
        Cancel,
        Back,
        Action1,
        Action2,
        Action4,
        Action5
    }

    public enum eAxis
    {
        Axis0
    }

    public enum eNavDir
    {
        /// <summary>
        /// Must stay in the same order as the first four eKey values.
        /// </summary>
        Up,
        Down,
        Left,
        Right
    }

    /// <summary>
    /// ref lets a handler change the event, and every later handler in the same multicast call sees
    /// that change.
    /// </summary>
    public delegate void InputEventHandler(ref eInputEvent evt);
    public delegate void NavigateEventHandler(ref eInputEvent evt, eNavDir dir);

    /// <summary>
    /// A key may belong to more than one eKey. UpArrow is both Up and Action1, LeftArrow both Left
    /// and Action4, and RightArrow both Right and Action5, so one press can both navigate and
    /// drive.
    /// </summary>
    private static readonly Dictionary<eKey, KeyCode[]> keyMap = new Dictionary<eKey, KeyCode[]>
    {
        { eKey.Up, new[] { KeyCode.UpArrow } },
        { eKey.Down, new[] { KeyCode.DownArrow } },
        { eKey.Left, new[] { KeyCode.LeftArrow } },
        { eKey.Right, new[] { KeyCode.RightArrow } },
        { eKey.Ok, new[] { KeyCode.Return, KeyCode.JoystickButton0 } },
        { eKey.Cancel, new[] { KeyCode.Backspace, KeyCode.JoystickButton1 } },
        { eKey.Back, new[] { KeyCode.Escape } },
        { eKey.Action1, new[] { KeyCode.W, KeyCode.UpArrow, KeyCode.JoystickButton2 } },
        { eKey.Action2, new[] { KeyCode.Space, KeyCode.JoystickButton3 } },
        { eKey.Action4, new[] { KeyCode.A, KeyCode.LeftArrow } },
        { eKey.Action5, new[] { KeyCode.D, KeyCode.RightArrow } }
    };

    /// <summary>
    /// Any of these pressed this frame raises the activity event once.
    /// </summary>
    private static readonly KeyCode[] joystickButtons = { KeyCode.JoystickButton0, KeyCode.JoystickButton1, KeyCode.JoystickButton2, KeyCode.JoystickButton3 };

    public static RRInput Instance { get; private set; }

    private event NavigateEventHandler navigateEvent;
    private event InputEventHandler okEvent, cancelEvent, deviceBackEvent, updateEvent, activityEvent, touchEvent;

    void Awake()
    {
        // A second RRInput removes its whole object and leaves the first one in place.
        if (Instance && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>True while a joystick is connected.</summary>
    public static bool AnyActiveController()
    {
        foreach (string joystick in Input.GetJoystickNames())
            if (!string.IsNullOrEmpty(joystick))
                return true;
        return false;
    }

    public bool GetKey(eKey key)
    {
        // True if any mapped key is held. Every eKey has an entry, so the lookup always finds one.
        foreach (KeyCode code in keyMap[key])
            if (Input.GetKey(code))
                return true;
        return false;
    }

    private bool GetKeyDown(eKey key)
    {
        foreach (KeyCode code in keyMap[key])
            if (Input.GetKeyDown(code))
                return true;
        return false;
    }

    public float GetAxis(eAxis axis)
    {
        // The axis argument is ignored, and every eAxis reads Horizontal.
        return Input.GetAxis("Horizontal");
    }

    void Update()
    {
        // Decided once per frame and stamped on the events raised this frame, except activity and
        // back, which always report Joystick and Hardware.
        eControllerType type = AnyActiveController() ? eControllerType.Joystick : eControllerType.Keyboard;
        // Raised on every frame any touch is present, not only when it begins.
        if (Input.touchCount > 0)
            Raise(touchEvent, type);
        foreach (KeyCode code in joystickButtons)
        {
            if (Input.GetKeyDown(code))
            {
                Raise(activityEvent, eControllerType.Joystick);
                break;
            }
        }
        for (eNavDir dir = eNavDir.Up; dir <= eNavDir.Right; dir++)
        {
            // Each direction pressed this frame gets its own event, so handlers for different
            // directions do not share the dirty flag.
            if (GetKeyDown((eKey)(int)dir) && navigateEvent != null)
            {
                eInputEvent evt = new eInputEvent { controllerType = type };
                navigateEvent(ref evt, dir);
            }
        }
        if (GetKeyDown(eKey.Ok))
            Raise(okEvent, type);
        if (GetKeyDown(eKey.Cancel))
            Raise(cancelEvent, type);
        // Escape is reported as Hardware, the device back key, whatever the controller.
        if (GetKeyDown(eKey.Back))
            Raise(deviceBackEvent, eControllerType.Hardware);
        // Raised last, every frame, after all the key events.
        Raise(updateEvent, type);
    }

    private static void Raise(InputEventHandler handler, eControllerType type)
    {
        // With no handlers bound, no event is created.
        if (handler == null)
            return;
        eInputEvent evt = new eInputEvent { controllerType = type };
        // The one event goes to every bound handler in binding order; GameController's back
        // handler both checks and sets isDirty on it.
        handler(ref evt);
    }

    /// <summary>
    /// Binding the same handler twice calls it twice; unbinding removes one copy and does nothing
    /// for a handler that is not bound. Objects that bind must unbind when disabled, as
    /// GameController does, because this object outlives scenes.
    /// </summary>
    public void BindNavigateEvent(NavigateEventHandler handler) { navigateEvent += handler; }
    public void UnbindNavigateEvent(NavigateEventHandler handler) { navigateEvent -= handler; }
    public void BindOkEvent(InputEventHandler handler) { okEvent += handler; }
    public void UnbindOkEvent(InputEventHandler handler) { okEvent -= handler; }
    public void BindCancelEvent(InputEventHandler handler) { cancelEvent += handler; }
    public void UnbindCancelEvent(InputEventHandler handler) { cancelEvent -= handler; }
    public void BindDeviceBackEvent(InputEventHandler handler) { deviceBackEvent += handler; }
    public void UnbindDeviceBackEvent(InputEventHandler handler) { deviceBackEvent -= handler; }
    public void BindUpdateEvent(InputEventHandler handler) { updateEvent += handler; }
    public void UnbindUpdateEvent(InputEventHandler handler) { updateEvent -= handler; }
    public void BindListenToActivity(InputEventHandler handler) { activityEvent += handler; }
    public void UnbindListenToActivity(InputEventHandler handler) { activityEvent -= handler; }
    public void BindListenToTouch(InputEventHandler handler) { touchEvent += handler; }
    public void UnbindListenToTouch(InputEventHandler handler) { touchEvent -= handler; }
}
