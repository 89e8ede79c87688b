/*
 * Lets one board cell forward clicks, with its grid coordinates, to GameManager. It also holds
 * helpers that swap a named object's sprite to a Resources texture or show a named object for a
 * set time.
 */
using System.Collections;
using UnityEngine;


public class board_0_0 : MonoBehaviour
{
    public int pointX;
    public int pointY;


    void changeImageToHuman(string targetName)
    {

        GameObject go = GameObject.Find(targetName);
        SpriteRenderer sr;
        sr = go.GetComponent<SpriteRenderer>();
        sr.sprite = Resources.Load<Sprite>("Texture/hvz-human");
    }

    void changeImageToZombie(string targetName)
    {
        GameObject go = GameObject.Find(targetName);

        SpriteRenderer sr;
        sr = go.GetComponent<SpriteRenderer>();

        sr.sprite = Resources.Load<Sprite>("Texture/hvz-zombie");
    }


    void OnMouseDown()
    {

        GameManager gm = Singleton<GameManager>.Instance;
        // pointX and pointY come from the inspector; the cell keeps no other state and leaves all
        // game logic to GameManager.
        gm.onMouseClick(pointX, pointY);

    }


    IEnumerator showEffectA(string targetName, float est)
    {
        // GameObject.Find returns only active objects, so the target must already be active when
        // it is looked up; it is hidden after est seconds.
        GameObject effectA = GameObject.Find(targetName);
        effectA.SetActive(true);
        yield return new WaitForSeconds(est);
        effectA.SetActive(false);
    }

    IEnumerator showEffect(string targetName, float est)
    {
        GameObject effect = GameObject.Find(targetName);
        effect.SetActive(true);
        yield return new WaitForSeconds(est);
        effect.SetActive(false);


    }
}
