using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's one manager: banks harvested kids, shows them on kidsText, and counts stunned kids
/// towards the goal.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    public float HarvestedKids;
    // While set, shown in place of the count, e.g. a cable's price "(-12) Kids".
    public string HarvestedKidsOverride;
    public Text kidsText;
    public MenuController menu;
    public int kidsToWin = 10;
    int stunnedKids;

    void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        kidsText.text = string.IsNullOrEmpty(HarvestedKidsOverride) ? Mathf.FloorToInt(HarvestedKids) + " Kids" : HarvestedKidsOverride;
    }

    public void KillKid()
    {
        stunnedKids++;
        if (stunnedKids >= kidsToWin)
        {
            menu.Win();
        }
    }

    // A kid reached the tide pods.
    public void Lose()
    {
        menu.Lose();
    }
}
