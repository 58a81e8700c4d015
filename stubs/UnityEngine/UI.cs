// Stand-in for Unity's UI: the components of UnityEngine.UI, and Canvas, CanvasRenderer and
// TextGenerator of UnityEngine. They hold the values the game's code sets and reads; nothing is
// drawn. Controls fire their events as Unity's do when their value changes, and a Text lays its
// text out in lines so that the line count follows the text, the font size and the width.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        /// <summary>Unity rebuilds the layout and the text meshes here. The stand-in lays a text out
        /// when its generator is read, so there is nothing left to rebuild.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public class CanvasRenderer : Component
    {
        private Texture m_Texture;

        /// <summary>When set, nothing of this renderer is drawn.</summary>
        public bool cull { get; set; }

        public void SetTexture(Texture texture)
        {
            m_Texture = texture;
        }
    }

    /// <summary>The lines of a laid-out text. A character is taken to be half its font size wide;
    /// lines break at '\n' and, when a character would pass the width, before the word it is in
    /// (or before the character, when the word alone fills the line).</summary>
    public class TextGenerator
    {
        private int m_LineCount;

        public int lineCount { get { return m_LineCount; } }

        internal void Populate(string text, int fontSize, float width)
        {
            int lines = 1;
            float x = 0f;          // width of the current line
            float word = 0f;       // width of the current word
            bool spaceInLine = false;
            var sizes = new Stack<int>();
            int size = fontSize;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '<' && ReadTag(text, i, sizes, ref size, fontSize, out int end))
                {
                    i = end;
                    continue;
                }
                if (c == '\r')
                    continue;
                if (c == '\n')
                {
                    lines++;
                    x = word = 0f;
                    spaceInLine = false;
                    continue;
                }
                float advance = size * 0.5f;
                if (c == ' ')
                {
                    x += advance;
                    word = 0f;
                    spaceInLine = true;
                    continue;
                }
                if (x > 0f && x + advance > width)
                {
                    lines++;
                    if (spaceInLine && word < x)
                        x = word;      // the word moves down whole
                    else
                        x = word = 0f;
                    spaceInLine = false;
                }
                x += advance;
                word += advance;
            }
            m_LineCount = lines;
        }

        // Rich text: <b>, <i>, <color=..>, <material=..> and <size=..> and their closing tags take
        // no room; a size tag sets the size of what it encloses.
        private static bool ReadTag(string text, int start, Stack<int> sizes, ref int size, int fontSize, out int end)
        {
            end = text.IndexOf('>', start);
            if (end < 0)
                return false;
            string tag = text.Substring(start + 1, end - start - 1);
            bool closing = tag.StartsWith("/");
            if (closing)
                tag = tag.Substring(1);
            int eq = tag.IndexOf('=');
            string tagName = eq < 0 ? tag : tag.Substring(0, eq);
            switch (tagName)
            {
                case "b":
                case "i":
                    return eq < 0;
                case "color":
                case "material":
                    return closing ? eq < 0 : eq > 0;
                case "size":
                    if (closing)
                    {
                        if (eq >= 0)
                            return false;
                        size = sizes.Count > 0 ? sizes.Pop() : fontSize;
                        return true;
                    }
                    if (eq < 0 || !int.TryParse(tag.Substring(eq + 1), out int newSize))
                        return false;
                    sizes.Push(size);
                    size = newSize;
                    return true;
                default:
                    return false;
            }
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultUI;

        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] protected Material m_Material;

        public Color color { get { return m_Color; } set { m_Color = value; } }

        public bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform { get { return (RectTransform)transform; } }

        /// <summary>The material set on this graphic, else the default UI material, which all
        /// graphics share.</summary>
        public Material material
        {
            get
            {
                if (m_Material != null)
                    return m_Material;
                if (s_DefaultUI == null)
                    s_DefaultUI = new Material { name = "Default UI Material" };
                return s_DefaultUI;
            }
            set { m_Material = value; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private int m_MaxSize = 40;
        [SerializeField] private bool m_AlignByGeometry;
        private TextGenerator m_TextCache;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }

        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }

        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }

        public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }

        /// <summary>The text laid out in this object's width.</summary>
        public TextGenerator cachedTextGenerator
        {
            get
            {
                if (m_TextCache == null)
                    m_TextCache = new TextGenerator();
                m_TextCache.Populate(m_Text, m_FontSize, rectTransform.rect.width);
                return m_TextCache;
            }
        }
    }

    public class Image : Graphic
    {
        private static Texture2D s_WhiteTexture;

        [SerializeField] private Sprite m_Sprite;
        [NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        /// <summary>Shown instead of sprite while set; reads back the sprite shown.</summary>
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { m_OverrideSprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>The texture of the sprite shown; without a sprite, the material's texture,
        /// else a white texture.</summary>
        public Texture mainTexture
        {
            get
            {
                Sprite shown = overrideSprite;
                if (shown != null)
                    return shown.texture;
                if (material != null && material.mainTexture != null)
                    return material.mainTexture;
                if (s_WhiteTexture == null)
                {
                    s_WhiteTexture = new Texture2D(4, 4) { name = "UnityWhite" };
                    var white = new Color[16];
                    for (int i = 0; i < white.Length; i++)
                        white[i] = Color.white;
                    s_WhiteTexture.SetPixels(white);
                }
                return s_WhiteTexture;
            }
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        /// <summary>Makes this the selected object of the scene's event system, if it has one.</summary>
        public virtual void Select()
        {
            if (EventSystem.current == null)
                return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        /// <summary>A click (the player's hook): an active, interactable button invokes onClick.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || !interactable)
                return;
            m_OnClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] private string m_Text = "";
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        private OnValidateInput m_OnValidateInput;
        [SerializeField] private Text m_TextComponent;

        /// <summary>The child Text that shows what the field holds.</summary>
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; Show(); } }

        void Show()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_Text;
        }

        /// <summary>Set by code: the text is taken as it is and onValueChanged fires if it
        /// changed.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                if (value == null)
                    value = "";
                if (m_Text == value)
                    return;
                m_Text = value;
                Show();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>At most this many characters can be typed; 0 is no limit.</summary>
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

        /// <summary>Asked for every typed character; returning '\0' drops it.</summary>
        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }

        /// <summary>The user's edit (the player's hook): the whole text is selected and value is
        /// typed over it, key by key. Each key goes through onValidateInput and characterLimit and
        /// each accepted one fires onValueChanged; then editing ends and onEndEdit fires.</summary>
        public void TypeText(string value)
        {
            bool selected = m_Text.Length > 0;
            foreach (char key in value ?? "")
            {
                char c = key;
                if (m_OnValidateInput != null)
                    c = m_OnValidateInput(m_Text, selected ? 0 : m_Text.Length, c);
                if (c == '\0')
                    continue;
                if (selected)
                {
                    m_Text = "";
                    selected = false;
                }
                if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit)
                    continue;
                m_Text += c;
                Show();
                m_OnValueChanged.Invoke(m_Text);
            }
            if (selected && string.IsNullOrEmpty(value))
            {
                m_Text = "";
                Show();
                m_OnValueChanged.Invoke(m_Text);
            }
            m_OnEndEdit.Invoke(m_Text);
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>Setting a new value fires onValueChanged.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value)
                    return;
                m_IsOn = value;
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text { get { return m_Text; } set { m_Text = value; } }
        }

        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        /// <summary>The Text that shows the chosen option.</summary>
        public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; RefreshShownValue(); } }

        public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>The index of the chosen option. Setting another index (clamped to the options)
        /// shows it and fires onValueChanged; without options it is ignored.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0)
                    return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                RefreshShownValue();
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>Shows the chosen option's text in captionText.</summary>
        public void RefreshShownValue()
        {
            if (m_CaptionText == null)
                return;
            OptionData shown = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : null;
            m_CaptionText.text = shown != null && shown.text != null ? shown.text : "";
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
                m_Options.Add(new OptionData(option));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        /// <summary>Kept between minValue and maxValue (and rounded with wholeNumbers); a change
        /// fires onValueChanged.</summary>
        public float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }

        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }

        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value); } }

        private void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
                newValue = Mathf.Round(newValue);
            if (m_Value == newValue)
                return;
            m_Value = newValue;
            m_OnValueChanged.Invoke(newValue);
        }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] private float m_Value;

        /// <summary>The handle's position, kept between 0 and 1.</summary>
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }

    /// <summary>A drag on it moves its content by the pointer's movement, along the axes it allows.</summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] private bool m_Inertia = true;
        private float m_VerticalNormalizedPosition;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }

        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }

        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }

        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }

        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }

        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }

        /// <summary>0 is the bottom of the content, 1 its top.</summary>
        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = value; }
        }

        public void OnBeginDrag(PointerEventData eventData) { }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_Content == null)
                return;
            var delta = eventData.delta;
            m_Content.anchoredPosition += new Vector2(m_Horizontal ? delta.x : 0, m_Vertical ? delta.y : 0);
        }

        public void OnEndDrag(PointerEventData eventData) { }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] private FitMode m_VerticalFit = FitMode.Unconstrained;

        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }

        [SerializeField] private AspectMode m_AspectMode = AspectMode.None;
        [SerializeField] private float m_AspectRatio = 1f;

        public AspectMode aspectMode { get { return m_AspectMode; } set { m_AspectMode = value; } }

        public float aspectRatio { get { return m_AspectRatio; } set { m_AspectRatio = value; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] private float m_ScaleFactor = 1f;
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800, 600);

        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }

        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
    }
}
