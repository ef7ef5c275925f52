/*
 * Applies a language-specific Spine skin to the SkeletonAnimation on the same object. It runs in
 * Start, again on each later enable, and whenever OnChangeLang is called.
 */
using UnityEngine;

public class LangPackSpineUI : MonoBehaviour {
    public string[] skinNames;

    private bool mStarted = false;

    public string GetSkinName()
    {
        // Indexes skinNames by the LangType value; e.g. THA is 4 and needs at least five entries.
        // Otherwise "default" is used.
        if (skinNames != null && skinNames.Length > (int)LangPack.langType && skinNames[(int)LangPack.langType] != null) {
            return skinNames[(int)LangPack.langType];
        }
        return "default";
	}

	public string value
	{
		set
		{
			// Empty names are ignored, and nothing happens without a SkeletonAnimation and
			// skeleton.
			if (!string.IsNullOrEmpty(value))
			{
				Spine.Unity.SkeletonAnimation skelton = GetComponent<Spine.Unity.SkeletonAnimation>();
				if (skelton != null && skelton.skeleton != null) {
					skelton.skeleton.SetSkin (value);
				}
			}
		}
	}

	void OnEnable()
	{
		// OnEnable runs before Start. The flag holds off the update until Start has applied it
		// once.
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
        value = GetSkinName();
    }
}
