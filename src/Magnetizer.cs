/*
 * Turns a plain star or mini-star that enters this trigger into a homing copy. The touched object
 * is hidden, a pooled magnetic star of the same kind is taken from the Instantiater singleton and
 * placed at the same position, and the copy is flagged with isMagnet so that its StarMovesToTarget
 * chases the player instead of the corner.
 */
using UnityEngine;

public class Magnetizer : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Star"))
        {
            other.gameObject.SetActive(false);

            GameObject instantiatedStar = MonoSingleton<Instantiater>.Instance.GetMagneticStarObjFromList();

            instantiatedStar.transform.position = other.transform.position;

            StarMovesToTarget starMover = instantiatedStar.GetComponent<StarMovesToTarget>();

            instantiatedStar.GetComponent<Collider2D>().enabled = true;

            starMover.isMagnet = true;


            if (other.GetComponent<ResetObj>() != null)
            {
                other.GetComponent<ResetObj>().PlayerDeadProcedure();
            }
            // Activation comes last, after position, collider and isMagnet are set, so the copy's
            // OnEnable subscriptions and first Update see it fully prepared.
            instantiatedStar.SetActive(true);
        }

        if (other.CompareTag("MiniStar"))
        {
            other.gameObject.SetActive(false);

            GameObject instantiatedStar = MonoSingleton<Instantiater>.Instance.GetMagneticMiniStarObjFromList();

            instantiatedStar.transform.position = other.transform.position;

            StarMovesToTarget starMover = instantiatedStar.GetComponent<StarMovesToTarget>();

            instantiatedStar.GetComponent<Collider2D>().enabled = true;

            starMover.isMagnet = true;

            if (other.GetComponent<ResetObj>() != null)
            {
                other.GetComponent<ResetObj>().PlayerDeadProcedure();
            }

            instantiatedStar.SetActive(true);
        }
    }
}
