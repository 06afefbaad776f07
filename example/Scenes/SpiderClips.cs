using UnityEngine;

// Stands in for the spider's and the crushers' animation clips on the spider levels (20, 25, 30), which
// have no clip assets here. It plays what BullyOffenseUpgraded sets on their animators: after "Start" the
// spider comes down from above the view, holds, and goes back up, over and over, moving only while its
// animator's speed is not 0; it is killable while in the band where the game holds "Reset"; after
// "WebCut" it falls. After their own "Start" the crushers close on the spider while "Reset" is not held
// and draw back while it is.
public class SpiderClips : MonoBehaviour
{
    public Animator spider, crushers;
    public SpideyKiller web;
    public float top = 16, low = 11.5f, rest = 1.5f, hold = 3, speed = 2.5f, crusherSpeed = 4;

    float clock, fall;
    Transform[] crusherParts;
    Vector3[] homes;

    void Start()
    {
        crusherParts = new Transform[crushers.transform.childCount];
        homes = new Vector3[crusherParts.Length];
        for (int i = 0; i < crusherParts.Length; i++)
            homes[i] = (crusherParts[i] = crushers.transform.GetChild(i)).localPosition;
    }

    void Update()
    {
        Vector3 p = spider.transform.localPosition;
        if (spider.GetBool("WebCut"))
        {
            fall += 20 * Time.deltaTime;
            p.y -= fall * Time.deltaTime;
        }
        else if (spider.GetBool("Start") && spider.speed != 0)
        {
            clock += Time.deltaTime * spider.speed;
            float way = (top - low) / speed, t = clock % (rest + 2 * way + hold);
            p.y = t < rest ? top : t < rest + way ? top - (t - rest) * speed : t < rest + way + hold ? low : low + (t - rest - way - hold) * speed;
        }
        spider.transform.localPosition = p;
        web.isKillable = p.y > 9.3f && p.y < 15f;
        if (!crushers.GetBool("Start")) return;
        for (int i = 0; i < crusherParts.Length; i++)
        {
            Vector3 to = crushers.GetBool("Reset") ? homes[i] : new Vector3(p.x + (homes[i].x < p.x ? -0.55f : 0.55f), homes[i].y, homes[i].z);
            crusherParts[i].localPosition = Vector3.MoveTowards(crusherParts[i].localPosition, to, crusherSpeed * Time.deltaTime);
        }
    }
}
