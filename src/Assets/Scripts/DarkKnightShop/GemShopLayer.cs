using TDataUtil;
using SimpleJSON;
using DHTable;
using BundleDownload;

public class GemShopLayer : ShopLayer 
{
	void Start ()
	{
		
	}
}
