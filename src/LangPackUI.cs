/*
 * Localizes an NGUI widget. A UILabel gets LangPack.Get(key) as text plus a per-language font,
 * while a UISprite takes the localized value as a sprite or atlas name. OnChangeLang is the single
 * entry point, called from Start, from later enables and by name. With isOnlyFontChange set, the
 * label's text is kept and only the font and upper-casing are applied.
 */
using UnityEngine;

public class LangPackUI : MonoBehaviour
{
    [HideInInspector]
    public LangPack.LangType IgnoreLangType = LangPack.LangType.OutOfIndex;
    public string key;
    public bool isChangeAtlas = false;
    public UISprite labelBackGround;
    public bool isOnlyFontChange;
    public bool isChangeUpper = false;

    public Font[] fonts;
        
    private bool mStarted = false;

    public Font GetFont()
    {
        // Per-language override indexed by the LangType value. The fallback is a "Title" entry for
        // upper-case labels, if present, then the current language's font.
        if (fonts != null && fonts.Length > (int)LangPack.langType && fonts[(int)LangPack.langType] != null)
        {
            return fonts[(int)LangPack.langType];
        }
        else
        {
            if (isChangeUpper && LangPack.fonts.ContainsKey("Title"))
            {
                return LangPack.fonts["Title"];
            }
            return LangPack.GetFont();
        }
    }

    public string value
    {
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                UIWidget ui = GetComponent<UIWidget>();
                UILabel label = ui as UILabel;

                UISprite sprite = ui as UISprite;
                if (label != null)
                {					
                    UIInput pLabelInput = NGUITools.FindInParents<UIInput>(label.gameObject);

                    Font font = GetFont();
                    // For a UIInput's own label, the text becomes the input's placeholder, leaving
                    // the label's text and font untouched.
                    if (pLabelInput != null && pLabelInput.label == label)
                    {
                        pLabelInput.defaultText = value;
                    }
                    else
                    {
                        if (isChangeUpper)
                        {
                            label.text = value.ToUpper();

						}
						else
						{
                            label.text = value;
                        }

                        if (font != null)
                        {
                            label.trueTypeFont = font;					
						}
					}
                }
                else if (sprite != null)
                {
                    // isChangeAtlas treats the value as an atlas name rather than a sprite name.
                    // MakePixelPerfect then resizes to the sprite.
                    if (isChangeAtlas)
                    {
                        sprite.atlas = ResourcesManager.LoadAtlas(value);
                    }
                    else
                    {
                        sprite.spriteName = value;
					}
                    sprite.MakePixelPerfect();
				}
			}
		}
	}

	void OnEnable()
	{
		if(mStarted)
		{
			OnChangeLang ();
		}
	}

	void Start()
	{
		mStarted = true;
		OnChangeLang ();
	}

    public void OnChangeLang()
    {
        if (!isOnlyFontChange)
        {
            // With no key, the label's current text is adopted as the key, and later language
            // changes reuse it.
            if (string.IsNullOrEmpty(key))
            {
                UILabel pLabel = GetComponent<UILabel>();
                if (pLabel != null)
                {
                    key = pLabel.text;
                }
            }

            if (LangPack.langType == IgnoreLangType)
            {
                // A single space is used because the value setter ignores empty strings.
                value = " ";
                return;
            }

            // An unknown key comes back from Get unchanged and is shown as is.
            if (!string.IsNullOrEmpty(key))
                value = LangPack.Get(key);
        }
        else
        {
            UILabel label = GetComponent<UILabel>();
            if (label != null)
            {
                Font font = GetFont();
                if (font != null)
                {
                    label.trueTypeFont = font;
                }

                if (isChangeUpper)
                {
                    label.text = label.text.ToUpper();
                }
            }
        }
    }
}
