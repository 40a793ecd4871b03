using UnityEngine;

public class Button_Script : MonoBehaviour 
{
    public enum Command 
    {
        Jump,
        Sprint,
        Jog,
        Roll
    }

    public Player_Controller_Script m_playerScript;
    public Command m_command;

	// Update is called once per frame.
	void Update () 
    {
        // Check all touch events.
        foreach (Touch touch in Input.touches)
        {
            // Check collider collision with the touch event.
            if (guiTexture.HitTest(touch.position))
            {
                // Check the button command.
                switch (m_command)
                {
                    case Command.Jump:
                    {
                        m_playerScript.StartState(Player_Controller_Script.State.Jump);
                        break;
                    }
                    case Command.Jog:
                    {
                        // Holding Jog lowers AndroidX by 2 per second of touch delta time.
                        m_playerScript.AndroidX += -2.0f * touch.deltaTime;
                        break;
                    }
                    case Command.Sprint:
                    {
                        m_playerScript.Sprint();
                        break;
                    }
                    case Command.Roll:
                    {
                        m_playerScript.StartState(Player_Controller_Script.State.Roll);
                        break;
                    }
                }

                // Only the first touch that hits the button is handled each frame.
                return;
            }
        }

        // The Jog button resets AndroidX in every frame in which no touch hits it.
        if (m_command == Command.Jog)
        {
            m_playerScript.AndroidX = 0.0f;
        }
    }
}
