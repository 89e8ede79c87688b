/*
 * Wobbles this object about its z axis. About every four seconds of game time, a coroutine rotates
 * it back and forth three times by one random angle.
 */
using System.Collections;
using UnityEngine;

public class shake : MonoBehaviour
{

    private bool shakable;
    private float nextShakeTime;

    float z_min = 4f;
    float z_max = 8f;

    // Start is called before the first frame update
    void Start()
    {
        this.gameObject.transform.Rotate(new Vector3(0, 0, 0));
        shakable = true;


    }

    // Update is called once per frame
    void Update()
    {
        if (shakable)
        {
            // shaking clears shakable before its first yield, so each true flag starts only one
            // coroutine.
            StartCoroutine(shaking());
        }

        if (Time.time >= nextShakeTime)
        {
            shakable = true;
            // nextShakeTime starts at 0 and moves up in 4 second steps: 4, 8, 12, and so on.
            nextShakeTime += 4;
        }

    }

    IEnumerator shaking()
    {
        shakable = false;
        // A float between 4 and 8 degrees, for example 5.
        float shakeAngle = Random.Range(z_min, z_max);

        // Three +angle turns and three -angle turns, 0.05 seconds apart, cancel out, so the object
        // ends where it started about 0.3 seconds later.
        this.gameObject.transform.Rotate(new Vector3(0, 0, shakeAngle));

        yield return new WaitForSeconds(0.05f);

        this.gameObject.transform.Rotate(new Vector3(0, 0, -shakeAngle));

        yield return new WaitForSeconds(0.05f);

        this.gameObject.transform.Rotate(new Vector3(0, 0, shakeAngle));


        yield return new WaitForSeconds(0.05f);

        this.gameObject.transform.Rotate(new Vector3(0, 0, -shakeAngle));

        yield return new WaitForSeconds(0.05f);

        this.gameObject.transform.Rotate(new Vector3(0, 0, shakeAngle));

        yield return new WaitForSeconds(0.05f);

        this.gameObject.transform.Rotate(new Vector3(0, 0, -shakeAngle));

        yield return new WaitForSeconds(0.05f);

        this.gameObject.transform.Rotate(new Vector3(0, 0, 0));

    }

}
