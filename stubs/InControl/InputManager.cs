// Stand-in for InControl's InputManager (InControl input library). Not the real library:
// written from the game's calls. The host attaches devices and calls Update() once at the
// start of each frame.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
    public static class InputManager
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();
        static readonly ReadOnlyCollection<InputDevice> readOnlyDevices = devices.AsReadOnly();

        public static event Action<InputDevice> OnDeviceAttached;
        public static event Action<InputDevice> OnDeviceDetached;

        public static ReadOnlyCollection<InputDevice> Devices
        {
            get { return readOnlyDevices; }
        }

        // Host-facing: adds a device and fires OnDeviceAttached.
        public static void AttachDevice(InputDevice device)
        {
            devices.Add(device);
            OnDeviceAttached?.Invoke(device);
        }

        // Host-facing: removes a device and fires OnDeviceDetached.
        public static void DetachDevice(InputDevice device)
        {
            if (devices.Remove(device))
            {
                OnDeviceDetached?.Invoke(device);
            }
        }

        // Host-facing: forgets every device and listener, for a new run of the game.
        public static void Reset()
        {
            devices.Clear();
            OnDeviceAttached = null;
            OnDeviceDetached = null;
        }

        // Host-facing: commits every control's pending state for the new frame.
        public static void Update()
        {
            foreach (InputDevice device in devices)
            {
                device.Commit();
            }
        }
    }
}
