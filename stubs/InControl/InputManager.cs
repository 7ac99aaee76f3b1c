// Stand-in for the InControl input library (the real library is not shipped here): the manager that finds the profiles and updates the devices.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace InControl
{
	/// <summary>
	/// Set up on first access: a device for each [AutoDiscover] profile offered on the running
	/// platform (the keyboard first). Updated once per frame, on the first access in a new
	/// UnityEngine.Time.frameCount, so no scene object is needed.
	/// </summary>
	public static class InputManager
	{
		static readonly object gate = new object();
		static List<InputDevice> devices;
		static ReadOnlyCollection<InputDevice> readOnlyDevices;
		static InputDevice activeDevice;
		static int updatedFrame = -1;

		public static ReadOnlyCollection<InputDevice> Devices
		{
			get
			{
				Refresh();
				return readOnlyDevices;
			}
		}

		/// <summary>The device with the latest input; the first device (the keyboard) until another has some.</summary>
		public static InputDevice ActiveDevice
		{
			get
			{
				Refresh();
				return activeDevice;
			}
		}

		/// <summary>"Linux", "Windows" or "Mac", as SupportedPlatforms names them.</summary>
		public static string Platform
		{
			get
			{
				if (OperatingSystem.IsWindows()) return "Windows";
				if (OperatingSystem.IsMacOS()) return "Mac";
				if (OperatingSystem.IsLinux()) return "Linux";
				return Environment.OSVersion.Platform.ToString();
			}
		}

		/// <summary>
		/// Adds a device after the discovered ones (the host's stand-in gamepad). It is read from the next frame.
		/// </summary>
		public static void AttachDevice( InputDevice device )
		{
			lock (gate)
			{
				SetUp();
				if (!devices.Contains( device ))
				{
					devices.Add( device );
				}
			}
		}

		/// <summary>Unplugs a device that AttachDevice added; the keyboard becomes active again.</summary>
		public static void DetachDevice( InputDevice device )
		{
			lock (gate)
			{
				devices.Remove( device );
				activeDevice = devices[0];
			}
		}

		static void SetUp()
		{
			if (devices != null)
			{
				return;
			}
			devices = new List<InputDevice>();
			readOnlyDevices = devices.AsReadOnly();
			string platform = Platform;
			foreach (var type in FindProfileTypes())
			{
				var profile = (UnityInputDeviceProfile) Activator.CreateInstance( type );
				if (profile.IsSupportedOn( platform ))
				{
					devices.Add( new UnityInputDevice( profile ) );
				}
			}
			activeDevice = devices.Count > 0 ? devices[0] : new InputDevice( "None" );
		}

		static IEnumerable<Type> FindProfileTypes()
		{
			var found = new List<Type>();
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where( t => t != null ).ToArray();
				}
				found.AddRange( types.Where( t => !t.IsAbstract
					&& typeof( UnityInputDeviceProfile ).IsAssignableFrom( t )
					&& t.IsDefined( typeof( AutoDiscover ), false )
					&& t.GetConstructor( Type.EmptyTypes ) != null ) );
			}
			return found.OrderBy( t => t.FullName, StringComparer.Ordinal );
		}

		static void Refresh()
		{
			lock (gate)
			{
				SetUp();
				int frame = UnityEngine.Time.frameCount;
				if (frame == updatedFrame)
				{
					return;
				}
				updatedFrame = frame;
				foreach (var device in devices)
				{
					device.Update( frame );
					if (device.LastInputFrame == frame && activeDevice.LastInputFrame != frame)
					{
						activeDevice = device;
					}
				}
			}
		}
	}
}
