/*
 * Declares the notification kinds and impact strengths for haptic feedback.
 */
namespace TapticPlugin {
	public enum NotificationFeedback { Success, Warning, Error }
	public enum ImpactFeedback { Light, Medium, Heavy }
}
