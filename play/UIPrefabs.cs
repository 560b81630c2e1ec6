// NGUI pieces the scenes and prefabs share: buttons wired as in the inspector, price tags, the
// buy confirmation dialog and the popup windows.
using UnityEngine;
using static Play.Build;

namespace Play
{
	public static class UIPrefabs
	{
		public static UIButton Button(GameObject parent, string name, MonoBehaviour target, string method)
		{
			return Child<UIButton>(parent, name, b => b.onClick.Add(new EventDelegate(target, method)));
		}

		public static UIPriceTag PriceTag(GameObject parent)
		{
			GameObject go = Obj("PriceTag", parent);
			return Add<UIPriceTag>(go, p =>
			{
				p.priceTagRoot = go;
				p.applePriceLabel = Child<UILabel>(go, "Apples");
				p.applePriceRoot = p.applePriceLabel.gameObject;
				p.goldenApplePriceLabel = Child<UILabel>(go, "GoldenApples");
				p.goldenApplePriceRoot = p.goldenApplePriceLabel.gameObject;
			});
		}

		// Part of its window's GUI: its own UIRoot and UICamera give way to the window's, and an
		// option the player cannot afford is a disabled button.
		public static BuyConfirmationDialog BuyDialog(GameObject parent, string name)
		{
			GameObject go = Obj(name, parent);
			UIRoot root = Add<UIRoot>(go);
			BuyConfirmationDialog d = Add<BuyConfirmationDialog>(go);
			d.root = root;
			GameObject cam = Obj("Camera", go);
			Add<Camera>(cam);
			d.uiCam = Add<UICamera>(cam);
			d.headerLabel = Child<UILabel>(go, "Header");
			d.headerRootGo = d.headerLabel.gameObject;
			d.normalBuyButton = Button(go, "NormalBuy", d, "OnNormalBuyClicked");
			d.normalBuyButtonRootGo = d.normalBuyButton.gameObject;
			d.normalPriceLabel = Child<UILabel>(d.normalBuyButtonRootGo, "Price");
			d.premiumBuyButton = Button(go, "PremiumBuy", d, "OnPremiumBuyClicked");
			d.premiumBuyButtonRootGo = d.premiumBuyButton.gameObject;
			d.premiumPriceLabel = Child<UILabel>(d.premiumBuyButtonRootGo, "Price");
			d.useAsPartOfGUI = true;
			return d;
		}

		public static GameObject NotificationWindow()
		{
			GameObject go = Obj("NotificationWindow");
			Add<UIPanel>(go);
			Add<NotificationWindow>(go, w =>
			{
				w.titleLabel = Child<UILabel>(go, "Title");
				w.descriptionLabel = Child<UILabel>(go, "Description");
				Button(go, "OkButton", w, "OnOkButtonClicked");
			});
			return go;
		}

		public static GameObject ConfirmationWindow()
		{
			GameObject go = Obj("ConfirmationWindow");
			Add<UIPanel>(go);
			Add<ConfirmationWindow>(go, w =>
			{
				w.titleLabel = Child<UILabel>(go, "Title");
				w.descriptionLabel = Child<UILabel>(go, "Description");
				Button(go, "YesButton", w, "OnConfirmButtonClicked");
				Button(go, "NoButton", w, "OnCancelButtonClicked");
			});
			return go;
		}
	}
}
