/*
 * Shows one page of a paged panel at a time. The first page shown is chosen from saved stage
 * progress, and the arrow methods move between pages.
 */
using UnityEngine;
using UnityEngine.UI;

public class slide : MonoBehaviour
{

    int count;
    [SerializeField] CanvasGroup[] pages;
    // Start is called before the first frame update
    void Start()
    {
        // Keys use zero-based stage indexes, so "game14finished" is Stage 15. The highest finished
        // stage among 15, 30, 45 and 60 selects page 1 to 4.
        if (PlayerPrefs.GetString("game59finished") == "true")
        {
            count = 4;
        }
        else if (PlayerPrefs.GetString("game44finished") == "true")
        {
            count = 3;
        }
        else if (PlayerPrefs.GetString("game29finished") == "true")
        {
            count = 2;
        }
        else if (PlayerPrefs.GetString("game14finished") == "true")
        {
            count = 1;
        }
        else
        {
            count = 0;
        }


    }

    // Update is called once per frame
    void Update()
    {
        // Every frame, this hides and disables every page except the one at index count.
        for (int i = 0; i < pages.Length; i++)
        {
            if (i != count)
            {
                pages[i].alpha = 0;
                pages[i].interactable = false;
                pages[i].blocksRaycasts = false;
            }
            else
            {
                pages[i].alpha = 1;
                pages[i].interactable = true;
                pages[i].blocksRaycasts = true;
            }
        }
    }
    public void rightClick()
    {
        count += 1;
        // Clamped to the last page, for example index 4 when there are five pages.
        if (count > pages.Length - 1)
        {
            count = pages.Length - 1;
        }
    }

    public void leftClick()
    {
        count -= 1;
        if (count < 0)
        {
            count = 0;
        }
    }

}
