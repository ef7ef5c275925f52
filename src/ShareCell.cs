using UnityEngine;

public class ShareCell : MonoBehaviour 
{
	public UISprite m_iconSprite;
	public UILabel m_nameLabel;

	ShareData m_data;

	public void Show(ShareData data)
	{
		m_data = data;

		if(data)
		{
			if(m_iconSprite)
			{
				// The share atlas is loaded only when an icon sprite is assigned.
				m_iconSprite.atlas = ResourcesManager.LoadAtlas("Share_Atlas");
				Util.SetUISpriteFileName(m_iconSprite, data.IconFileName);
			}


		}
	}

	#region event

	public void onClick()
	{
		if(m_data)
		{
			// Only the "Style" entry acts on click. The Korean language code gets its own share
			// text, and every other code uses the default.
			if(m_data.share_name == "Style")
			{
				string url = "(sample URL)https://share.example/game_025";

				if(LangPack.CurrLangCode == "KO")
				{
					url = "RALLEVO Mystore 게임에서 기상천외한 영웅들을 만나보세요. :D https://share.example/game_024";
				}	

				VoxelBusters.NativePlugins.NPBinding.Sharing.ShowShareSheet(
					delegate(bool isSuccess, string error) {
					   Debug.Log("isSuccess : " + isSuccess);       // This delegate would be called when share sheet was completed or failed to launch, with error message if any.
					}, url, null);
			}
		}
	}		


	#endregion
}
