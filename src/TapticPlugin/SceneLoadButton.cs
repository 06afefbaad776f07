/*
 * Loads the named scene, replacing the open scenes, when the attached Button is clicked. The
 * listener is added on enable and removed on disable, so it is never registered twice.
 */
namespace TapticPlugin {
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using UnityEngine.UI;
	[RequireComponent(typeof(Button))]
	public class SceneLoadButton : MonoBehaviour {
		public string sceneName;
		void OnEnable() {
			var button = GetComponent<Button>();
			button.onClick.AddListener(LoadScene);
		}
		void OnDisable() {
			var button = GetComponent<Button>();
			button.onClick.RemoveListener(LoadScene);
		}
		void LoadScene() {
			SceneManager.LoadScene(sceneName);
		}
	}
}
