/*
 * Tabbed shop window in which each tab shows one category of items in three slots, with arrows
 * that scroll through the category. onCreated looks up child objects by name, wires the tab and
 * arrow listeners, then opens tab 0. setPage resets the scroll offset and calls setupItemSlots.
 * setupItemSlots reads the player's points from the profile and fills each slot from the static
 * category table built in the static constructor. A purchase deducts points, saves the purchase
 * flag and the new total, applies the item's modifiers, and redraws the slots, while
 * animateCoinText counts the label from the old total to the new one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using ni.ui;
using ni.pf.trees;
using ni.game.based.ui;
using ni.animation;
using ni.animation.mesh;
using ni.game.achievements;
using ni.events;
using ni.ui.windows;
using ni.camera;
using ni.utils.math;
using ni.utils.str;
using ni.game.based.text;
using ni.game.based;
using ni.game.logic;
using rescueteam.logic;

namespace rescueteam.ui {
	/// <summary>
	/// Tabbed shop. Each tab is a category of items, and purchases spend points saved per player.
	/// </summary>
	public class ShopWindow : UIWindowBase {
		/// <summary>
		/// Both values are 3, and each category holds four items, so myItemOffset ranges from 0 to
		/// 1: one right click gives 1 + 3 &gt;= 3 and disables the right arrow.
		/// </summary>
		private const int SHOPITEMSLOTCOUNT = 3;
		private const int SHOPITEMSPERPAGE = 3;
		
		// tab buttons
		private NIButtonMesh[] myTabButtons = new NIButtonMesh[TabSettings.getTabCount()];
		/// <summary>
		/// Entries stay null for tabs whose children are missing, which is why setPage null-checks
		/// them.
		/// </summary>
		private MeshAnimatorObject[] myBackTabs = new MeshAnimatorObject[TabSettings.getTabCount()];

		/// <summary>
		/// Used directly as an index into myShopItemsByCategory, which holds four categories.
		/// </summary>
		private int myPageNumber;

		// shop item slots
		private List<ShopItemSlot> myItemSlots = new List<ShopItemSlot>();
		/// <summary>
		/// Index of the category item shown in slot 0; slot i shows item i + myItemOffset.
		/// </summary>
		private int myItemOffset = 0;

		// tween
		private Tween myCoinsTween = null;
		
		// texts
		private TextObjectTMP myShopPointsText;

		// navigation buttons
		private NIButtonMesh myButtonLeft;
		private NIButtonMesh myButtonRight;
		
		// список названий айтемов
		public static List<Str> myShopItemsNames = new List<Str>() {
			Str.create("ShopItem0"),
			Str.create("ShopItem1"),
			Str.create("ShopItem2"),
			Str.create("ShopItem3"),
			Str.create("ShopItem4"),
			Str.create("ShopItem5"),
			Str.create("ShopItem6"),
			Str.create("ShopItem7"),
			Str.create("ShopItem8"),
			Str.create("ShopItem9"),
			Str.create("ShopItem10"),
			Str.create("ShopItem11"),
			Str.create("ShopItem12"),
			Str.create("ShopItem13"),
			Str.create("ShopItem14"),
			Str.create("ShopItem15"),
		};

		// сортировка магазинных вещей по категориям
		private static List<List<ShopItemInfo>> myShopItemsByCategory;

		protected override void onCreated() {
			base.onCreated();
			
			myShopPointsText = getChildByName<TextObjectTMP>("ShopPointsText");
			
			// Listening is paired with the destroy handler below, so it stops when the window is
			// destroyed.
			AchieveManager.startListen();
			this.addDestroyHandler(new HookHandler(()=>{
				AchieveManager.stopListen();
			}));

			for (int i = 0; i < TabSettings.getTabCount(); i++) {
				NIButtonMesh tabButton = getChildByName<NIButtonMesh>("tab_button"+i);
				if(tabButton != null) {
					myTabButtons[i] = tabButton;
					// A per-iteration copy, because the for-loop variable captured directly would
					// hold its final value when the listener runs.
					int buttonIndex = i;
					tabButton.addListener((btn)=>{
						setPage(buttonIndex);
					});
				
					myBackTabs[i] = getChildByName<MeshAnimatorObject>("back_tab"+i);
				}
			}
			
			for (int i = 0; i < SHOPITEMSLOTCOUNT; i++) {
				// Slot children are looked up by name plus index, and setupItemSlots uses them
				// without null checks.
				ShopItemSlot newSlot = new ShopItemSlot {
					myPurchasedText = getChildByName<TextObjectTMP>("purchased_text"+i),
					myNameText = getChildByName<TextObjectTMP>("item_name"+i),
					myCostText = getChildByName<TextObjectTMP>("item_cost"+i),
					myDescText = getChildByName<TextObjectTMP>("item_desc"+i),
					myIcon = getChildByName<MeshAnimatorObject>("item_image"+i),
					myPurchaseButton = getChildByName<NIButtonMesh>("purchase_button"+i),
				};
				
				myItemSlots.Add(newSlot);
			}
			
			// button listeners
			myButtonLeft = getChildByName<NIButtonMesh>("buttonLeft");
			myButtonRight = getChildByName<NIButtonMesh>("buttonRight");
			
			// Moving left always makes room on the right, and the left arrow disables itself at
			// offset 0.
			myButtonLeft.addListener((btn)=>{
				myItemOffset--;
				myButtonRight.setEnabled(true);
				if(myItemOffset == 0) {
					myButtonLeft.setEnabled(false);
				}
				setupItemSlots();
			});
			
			myButtonRight.addListener((btn)=>{
				myItemOffset++;
				myButtonLeft.setEnabled(true);
				if(myItemOffset + SHOPITEMSPERPAGE >= SHOPITEMSLOTCOUNT) {
					myButtonRight.setEnabled(false);
				}
				setupItemSlots();
			});
			
			RescueTeamLogicHelper.setTotalCoinsText(myShopPointsText);
			setPage(0);
		}

		/// <summary>
		/// The first call registers a destroy handler that destroys whichever tween the field holds
		/// at that time; later calls destroy the running tween before replacing it.
		/// </summary>
		private void animateCoinText(int oldTotalCoins, int newTotalCoins) {
			if (myShopPointsText != null) {
				if (myCoinsTween == null) {
					this.addDestroyHandler(new HookHandler(()=>{ myCoinsTween.destroy(false); }));
				} else {
					myCoinsTween.destroy(false);
				}
			
				// Counts over 1 s linearly: animating 500 to 300 shows the tweened values
				// converted to int and formatted.
				myCoinsTween = new FloatTween(1f, oldTotalCoins, newTotalCoins, EasingCurves.easeLinearity, (value)=>{
					myShopPointsText.setTextAsIs(StringUtils.formatInt(TypeConvert.asInt(value)));
				}, false);
			
				TweenManager.startTween(myCoinsTween);
			}
		}
		
		/// <summary>
		/// Selecting a tab always restarts at offset 0, with the left arrow disabled and the right
		/// one enabled.
		/// </summary>
		public void setPage(int pageNumber) {
			myPageNumber = pageNumber;
			myItemOffset = 0;
			
			myButtonLeft.setEnabled(false);
			myButtonRight.setEnabled(true);
			
			for (int i = 0; i < TabSettings.getTabCount(); i++) {
				NIButtonMesh tabButton = myTabButtons[i];
				MeshAnimatorObject backTab = myBackTabs[i];
				
				// The selected tab's button is hidden and its back tab is shown in its place; the
				// other tabs get the reverse.
				if (i == pageNumber) {
					if (tabButton != null) {
						tabButton.setActive(false);
					}
					
					if (backTab != null) {
						TransformHelper.TransformHelper3(backTab.gameObject.transform, -0.21f);
						backTab.setActive(true);
					}
				} else {
					if (tabButton != null) {
						tabButton.setActive(true);
					}
					if (backTab != null) {
						backTab.setActive(false);
					}
				}
			}
			
			setupItemSlots();
		}
		
		private void setupItemSlots() {
			string playerName = GameServices.getPlayerName().String;
			// Points are stored per player under the player's name plus "_SHOP_POINTS", the same
			// key the purchase handler writes.
			int totalCoins = GameServices.Profiles.getInt(playerName + "_SHOP_POINTS");
			
			List<ShopItemInfo> categoryItems = myShopItemsByCategory[myPageNumber];
			
			for (int i = 0; i < SHOPITEMSLOTCOUNT; i++) {
				ShopItemSlot slot = myItemSlots[i];
				// Needs at least SHOPITEMSLOTCOUNT + myItemOffset items in the category.
				ShopItemInfo item = categoryItems[i+myItemOffset];
			
				slot.myNameText.setText(item.myTitle.String);
				
				// check if item is purchased
				bool purchased = RescueTeamLogicHelper.isShopItemPurchased(item.myNumber);
				
				slot.myIcon.setMesh(item.myIcon);
				// Purchased items show a fully opaque icon; the rest are dimmed to 0.3.
				if (purchased) {
					slot.myIcon.myMeshAnimator.rendererHolder.setAlpha(1);
				} else {
					slot.myIcon.myMeshAnimator.rendererHolder.setAlpha(0.3f);
				}
				slot.myIcon.myMeshAnimator.rendererHolder.updateShader();
				
				// visual text stuff
				int itemCost = getItemCost(item.myNumber);
				slot.myCostText.setTextAsIs(itemCost+"");
				slot.myDescText.setText(item.myDesc.String);

				if (purchased) {
					slot.myPurchaseButton.setActive(false);
					slot.myPurchasedText.setActive(true);
				} else {
					slot.myPurchaseButton.setActive(true);
					slot.myPurchasedText.setActive(false);
					
					if (totalCoins >= itemCost) {
						slot.myPurchaseButton.setEnabled(true);
						slot.myPurchaseButton.getChildByName<TextObjectTMP>("Text").setAlpha(1f);
						// Cleared before adding, because this method runs again after every
						// purchase and arrow click, and the handlers would otherwise stack on the
						// same button.
						slot.myPurchaseButton.removeAllListeners();
						
						// Captures totalCoins and itemCost from this refresh: with 500 points and
						// a cost of 200, the label animates 500 to 300 and 300 is stored.
						slot.myPurchaseButton.addListener((btn)=>{
							GameServices.Sounds.playSound("achiev_recieved", false, 8);
							animateCoinText(totalCoins, totalCoins - itemCost);
							totalCoins = totalCoins - itemCost;
							GameServices.Profiles.setValue(playerName + "_SHOP_POINTS", totalCoins);
							
							// The purchase flag and the points are saved under keys prefixed with
							// the player's name, the keys that completeLevel writes.
							GameServices.Profiles.setValue(playerName + "_SHOP_ITEM_PURCHASED_" + item.myNumber, true);
							ShopManager.getShopItem(myShopItemsNames[item.myNumber]).applyModifiers();
							GameServices.Profiles.save(false);
							GameServices.Variables.getVariable(Str.create("global.shop"+item.myNumber+".purchase.counter")).inc(1);
							
							// Rebuilds all slots, so this item shows as purchased and other items'
							// affordability is recomputed from the new total.
							setupItemSlots();
						});
					} else {
						slot.myPurchaseButton.setEnabled(false);
						// A dimmed, disabled button marks an item the player cannot yet afford.
						slot.myPurchaseButton.getChildByName<TextObjectTMP>("Text").setAlpha(0.6f);
					}
				}
			}
		}

		private int getItemCost(int itemNum) {
			return ShopManager.getShopItem(myShopItemsNames[itemNum]).myCost;
		}

		protected override void setBackButtonPosition() {
			RescueTeamUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
		}

		protected override void setLogoPosition() {
			// On a 4:3 or narrower aspect the logo is hidden; otherwise it uses the fixed
			// small-logo offset.
			if (CameraUtils.isCurrentAspect_4x3_OrLess()) {
				myLogo.setActive(false);
				return;
			}
			myLogo.setActive(true);
			RescueTeamUIHelper.setSmallLogoPosition(myLogo);
		}
		
		
		/// <summary>
		/// Holds references to one slot's child objects, filled once in onCreated.
		/// </summary>
		private class ShopItemSlot {
			public MeshAnimatorObject myIcon;

			public NIButtonMesh myPurchaseButton;

			public TextObjectTMP myNameText;
			public TextObjectTMP myCostText;
			public TextObjectTMP myDescText;
			public TextObjectTMP myPurchasedText;
		}

		private class ShopItemInfo {
			public Str myName;
			public Str myTitle;
			public Str myDesc;
			public Str myIcon;
			public int myNumber;

			public ShopItemInfo(Str name, Str title, Str desc, Str icon, int number) {
				this.myName = name;
				this.myTitle = title;
				this.myDesc = desc;
				this.myIcon = icon;
				this.myNumber = number;
			}

			/// <summary>
			/// The template constructor: number 4 gives "ShopItem4", "%shop_item4%",
			/// "%shop_item_desc4%" and icon "scienceico4".
			/// </summary>
			public ShopItemInfo(int number) {
				myName = Str.create("ShopItem" + number);
				myTitle = Str.create("%shop_item" + number + "%");
				myDesc = Str.create("%shop_item_desc" + number + "%");
				myIcon = Str.create("scienceico" + number);
				myNumber = number;
			}
			/// <summary>
			/// Same templates as the number-only constructor, but with the icon given explicitly.
			/// </summary>
			public ShopItemInfo(int number, Str customIcon) {
				myName = Str.create("ShopItem" + number);
				myTitle = Str.create("%shop_item" + number + "%");
				myDesc = Str.create("%shop_item_desc" + number + "%");
				myIcon = customIcon;
				myNumber = number;
			}
		}

		/// <summary>
		/// Categories are added in tab order, so tab i shows myShopItemsByCategory[i]; items 12, 13
		/// and 14 take explicit icons, and 15 uses its template icon.
		/// </summary>
		static ShopWindow() {
			myShopItemsByCategory = new List<List<ShopItemInfo>>();
			
			List<ShopItemInfo> category1 = new List<ShopItemInfo>();
			List<ShopItemInfo> category2 = new List<ShopItemInfo>();
			List<ShopItemInfo> category3 = new List<ShopItemInfo>();
			List<ShopItemInfo> category4 = new List<ShopItemInfo>();
			
			myShopItemsByCategory.Add(category1);
			myShopItemsByCategory.Add(category2);
			myShopItemsByCategory.Add(category3);
			myShopItemsByCategory.Add(category4);
			
			// для того, чтобы не создавать единичных инстансов, можно юзать конструктор пониже, 
			// который только номер и принимает, там уже берутся шаблоны, но можно и описывать вручную             
			category1.Add(new ShopItemInfo(0));
			category1.Add(new ShopItemInfo(1));
			category1.Add(new ShopItemInfo(2));
			category1.Add(new ShopItemInfo(12, Str.create("scienceico13")));

			category2.Add(new ShopItemInfo(3));
			category2.Add(new ShopItemInfo(4));
			category2.Add(new ShopItemInfo(5));
			category2.Add(new ShopItemInfo(13, Str.create("scienceico14")));

			category3.Add(new ShopItemInfo(6));
			category3.Add(new ShopItemInfo(7));
			category3.Add(new ShopItemInfo(8));
			category3.Add(new ShopItemInfo(14, Str.create("scienceico12")));

			category4.Add(new ShopItemInfo(9));
			category4.Add(new ShopItemInfo(10));
			category4.Add(new ShopItemInfo(11));
			category4.Add(new ShopItemInfo(15));
		}
	}
}
