/*
 * Shows the LanguageSprite for the current language on the nearest Image, updating on enable and
 * on every language change while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageUIImage : MonoBehaviour
{
    private Image imageUI;

    public LanguageSprite image;

    void Awake()
    {
        imageUI = GetComponentInParent<Image>();
    }

    void OnEnable()
    {
        LanguageManager.OnLanguageChanged += OnLanguageChanged;
        OnLanguageChanged();
    }

    void OnDisable()
    {
        LanguageManager.OnLanguageChanged -= OnLanguageChanged;
    }

    void OnLanguageChanged()
    {
        imageUI.sprite = image.sprite;
    }
}
