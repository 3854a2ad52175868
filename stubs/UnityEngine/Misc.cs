// Stand-in for the Unity engine: Debug, Application, Screen, QualitySettings, Gizmos, the inspector
// attributes, and the small enums and structs (KeyCode, ForceMode, HideFlags, SystemLanguage, Touch).
using System;

namespace UnityEngine
{
	// Each call prints one line to standard output; line breaks in the message become " | ".
	public static class Debug
	{
		public static void Log(object message) { Print("Log", message); }
		public static void LogWarning(object message) { Print("Warning", message); }
		public static void LogError(object message) { Print("Error", message); }

		// Nothing is drawn.
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

		static void Print(string kind, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			text = text.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", " | ");
			Console.Out.WriteLine(kind + ": " + text);
		}
	}

	public static class Application
	{
		// True once Quit was called; nothing else happens.
		public static bool quitRequested;

		public static void Quit() { quitRequested = true; }

		// English, unless the environment variable APP_LANGUAGE names another SystemLanguage.
		public static SystemLanguage systemLanguage
		{
			get
			{
				SystemLanguage lang;
				string name = Environment.GetEnvironmentVariable("APP_LANGUAGE");
				if (!string.IsNullOrEmpty(name) && Enum.TryParse(name, true, out lang))
					return lang;
				return SystemLanguage.English;
			}
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}

		internal static void reset() { width = 1280; height = 720; }
	}

	public static class QualitySettings
	{
		static int level;

		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = index; }

		internal static void reset() { level = 0; }
	}

	// Nothing is drawn.
	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	// The engine-wide values of this file and of the ad service, back to their start values
	// (for EngineHost.Reset).
	internal static class StandInStatics
	{
		internal static void Reset()
		{
			Application.quitRequested = false;
			Screen.reset();
			QualitySettings.reset();
			UnityEngine.Advertisements.Advertisement.reset();
		}
	}

	// Not limited to fields: the game also puts it on classes.
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
	public class SpaceAttribute : PropertyAttribute
	{
		public readonly float height;
		public SpaceAttribute(float height) { this.height = height; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	// The component type that must be on the same GameObject; the engine reads m_Type0.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
		Mouse0 = 323, Mouse1 = 324, Mouse2 = 325
	}

	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum HideFlags { None = 0, DontSave = 52 }

	public enum SystemLanguage
	{
		Belarusian = 3, English = 10, German = 15, Russian = 30, Ukrainian = 38, Unknown = 42
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}
}
