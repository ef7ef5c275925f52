
/// <summary>
/// Shop tab that adds nothing to ShopLayer; its Start method is empty.
/// </summary>
public class GemShopLayer : ShopLayer 
{
	void Start ()
	{
		
	}
}
