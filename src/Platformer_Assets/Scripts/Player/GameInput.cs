/*
 * Supplies horizontal movement from accelerometer tilt when the saved input type is 0, and from
 * the in-game UI for any other value.
 */
using UnityEngine;
using System;

public static class GameInput
{
    static int _inputType = 0;


    public static bool MovementEnabled = true;
    public static Action OnJumpPressed;

    public static void Start()
    {
        _inputType = InputType;
    }

    public static void Update()
    {
        if (!GameManager.Instance.Pause && !GameManager.Instance.TutorialPause)
        {
        }
    }

    public static int InputType
    {
        get
        {
            return SaveData.InputType;
        }
        set
        {
            SaveData.InputType = value;
        }
    }


    public static float Movement
    {
        get
        {
            if (MovementEnabled)
            {
                // Uses the value cached by Start, so a change to InputType affects movement only
                // after Start runs again.
                if (_inputType == 0)
                {
                    return Input.acceleration.x * 4.5f;
                }
                else
                {                    
                    return InGameUI.Instance.Movement;
                }
            }

            // Movement is zero whenever MovementEnabled is off.
            return 0f;
        }
    }
}
