/*
 * Presents the monthly VIP subscription offer. InitOverlay runs setup only the first time, while
 * InitScreen runs it on every call. Setup closes the overlay at once on the Amazon Underground
 * build; otherwise it wires the buy button, starts IAP initialization and logs the screen.
 */
using UnityEngine;

public class UI_SubscriptionOverlay : UI_BuyOverlayBase
{
	[SerializeField]
	UnityEngine.UI.Button startSubscriptionButton;

	bool isInited = false;




	/// <summary>
	/// Linear search of the imported IAP entries; returns the first one with a matching Id, or
	/// null.
	/// </summary>
	JsonImport_IAP GetIAPDataById(string id){
        foreach (JsonImport_IAP item in GlobalDatabase.GetAsset().iapData) {
			if (item.Id == id) {
				return item;
			}
		}
		return null;
	}





	public override void InitOverlay ()
	{
		if (overlayHasBeenInitialised)
			return;

		DoInit ();

		overlayHasBeenInitialised = true;
	}

	public override void InitScreen()
	{
		DoInit ();




	}

	void DoInit(){
		if (SKUHelper.isAmazonUnderground ()) {
			PopOverlayPressed (null);
			return;
		}

		SaveState_GameVars gs = GameVars.bingo.saveState;
				
		Debug.Log ("offerIAP_Name vip_subscription_monthly_price1");

		InitBoughtOverlay ();

		UIHelper.AddButton (startSubscriptionButton, StartSubscriptionPressed, true);

		InitOffer();		

		Refresh ();

		isInited = false;
	
		IAP.Inst().InitializePurchasing ();
		UpdateInit ();
	
		TNAnalytics.LogScreen (name);
	}

	void Update()
	{
	}

	void UpdateInit(){
		if (isInited)
			return;


		isInited = true;
	}

	void Refresh(){
	
	}

	void UpdateIAP(){
		if (SKUHelper.CanUseIAP () && IAP.purchasingInitialized) {
		} 
	}

	void InitOffer(){
		JsonImport_IAP dataObj =  GetIAPDataById ("vip_subscription_monthly_price1");
	
	}

	/// <summary>
	/// The product id matches the one looked up in InitOffer.
	/// </summary>
	void StartSubscriptionPressed(GameObject go){
        IAP.Inst ().BuyProductID ("vip_subscription_monthly_price1");
    }

}
