/*
 * Shows the stored profile percentage followed by "%" in the first child Text, both on enable and
 * whenever UpdatePercentaje is called. percentageText is static, so the instance enabled last owns
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfilePercentage : MonoBehaviour {

    public static ProfilePercentage instance;

    public static Text percentageText;

    ProfilePercentage()
    {
    }

    public static ProfilePercentage Instance
    {
        get
        {
            if(instance == null)
            {
                instance = new ProfilePercentage();
            }
            return instance;
        }
    }

    void OnEnable()
    {
        percentageText = GetComponentInChildren<Text>();
        percentageText.text = User.data.profilePercentage + "%";
    }

    public void UpdatePercentaje()
    {
        percentageText.text = User.data.profilePercentage + "%";
    }

}
