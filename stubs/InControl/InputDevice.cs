// Stand-in for InControl's InputDevice (InControl input library). Not the real library:
// written from the game's calls.
namespace InControl
{
    public class InputDevice
    {
        public InputDevice(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public InputControl Action1 { get; } = new InputControl();
        public InputControl Action2 { get; } = new InputControl();
        public InputControl Action3 { get; } = new InputControl();
        public InputControl Action4 { get; } = new InputControl();
        public InputControl DPadUp { get; } = new InputControl();
        public InputControl DPadDown { get; } = new InputControl();
        public InputControl DPadLeft { get; } = new InputControl();
        public InputControl DPadRight { get; } = new InputControl();
        public InputControl LeftBumper { get; } = new InputControl();
        public InputControl RightBumper { get; } = new InputControl();
        public InputControl LeftStickX { get; } = new InputControl();
        public InputControl LeftStickY { get; } = new InputControl();
        public InputControl RightStickX { get; } = new InputControl();
        public InputControl RightStickY { get; } = new InputControl();
        // The menu / start button; the game reads it only through MenuWasPressed.
        public InputControl Menu { get; } = new InputControl();

        public bool MenuWasPressed
        {
            get { return Menu.WasPressed; }
        }

        internal void Commit()
        {
            Action1.Commit();
            Action2.Commit();
            Action3.Commit();
            Action4.Commit();
            DPadUp.Commit();
            DPadDown.Commit();
            DPadLeft.Commit();
            DPadRight.Commit();
            LeftBumper.Commit();
            RightBumper.Commit();
            LeftStickX.Commit();
            LeftStickY.Commit();
            RightStickX.Commit();
            RightStickY.Commit();
            Menu.Commit();
        }
    }
}
