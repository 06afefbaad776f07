/*
 * Demo ball that plays its collision sound at a volume equal to the impact speed and sends a
 * matching light, medium or heavy haptic impact.
 */
namespace TapticPlugin {
	using UnityEngine;

	[RequireComponent(typeof(Rigidbody), typeof(AudioSource))]
    public class SampleBall : MonoBehaviour {
        public AudioClip se;

        Vector3 startPosition;
        AudioSource audioSource;
        void OnEnable()
        {
            startPosition = transform.position;
            audioSource = GetComponent<AudioSource>();
        }

        void OnCollisionEnter(Collision collision)
        {
			var volume = collision.relativeVelocity.magnitude;
            audioSource.PlayOneShot(se, volume);
			Debug.LogFormat("hit :{0}", volume);
			ImpactFeedback impact;
			// Speeds below 2 count as light and speeds below 5 as medium. A speed of 3.5, for
			// example, gives Medium.
			if(volume < 2f)
			{
				impact = ImpactFeedback.Light;
			}
			else if(volume < 5f)
			{
				impact = ImpactFeedback.Medium;
			}
			else
			{
				impact = ImpactFeedback.Heavy;
			}
            TapticManager.Impact(impact);
        }

        /// <summary>
        /// Moves the ball back to the position recorded in OnEnable, leaving the Rigidbody's
        /// velocity unchanged.
        /// </summary>
        public void Retey()
        {
            transform.position = startPosition;
        }

    }
}
