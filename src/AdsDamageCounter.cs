/*
 * Shows an interval ad about every 150 seconds of scaled game time, but skips it if Act recorded
 * damage within the last 10 seconds. The timer resets after each check, whether or not an ad was
 * shown.
 */
using UnityEngine;

public class AdsDamageCounter : MonoBehaviour
{
    public float lastDamage = 0;

    public float timer;

    // Use this for initialization
    void Start()
    {
        timer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if (timer > 150f)
        {
            if ((Time.time - lastDamage) > 10)
            {
                GBNHZshow.Instance.Show("interval");
                print("ShowInterval ADS");
            }
            print("adsInterval " + Time.time + " " + lastDamage);
            print(Time.time - lastDamage + " > 10 = " + ((Time.time - lastDamage) > 10).ToString());
            timer = 0;
        }
    }

    public void Act()
    {
        lastDamage = Time.time;
    }
}
