/*
 * Holds a single action named Move under NormalPlayerControlls; Enable switches on only that
 * action.
 */
using UnityEngine.InputSystem;

public class PlayerInputActions
{
    public NormalPlayerControllsActions NormalPlayerControlls = new NormalPlayerControllsActions();

    public void Enable()
    {
        NormalPlayerControlls.Move.Enable();
    }

    public class NormalPlayerControllsActions
    {
        public InputAction Move = new InputAction("Move");
    }
}
