/*
 * Static haptics interface in which Notification, Impact and Selection have empty bodies and
 * IsSupport always returns false.
 */
namespace TapticPlugin {
	public static class TapticManager
	{
		public static void Notification(NotificationFeedback feedback) { }
		public static void Impact(ImpactFeedback feedback) { }
		public static void Selection() { }
		public static bool IsSupport() { return _unityTapticIsSupport(); }
		static void _unityTapticNotification(int type) { }
		static void _unityTapticSelection() { }
		static void _unityTapticImpact(int style) { }
		static bool _unityTapticIsSupport() { return false; }
	}
}
