/*
 * Lets the player pick a stored item, a quantity and a unit price, then lists it in a shop
 * building. OnEnable resets the form. Tapping a storage grid item in LateUpdate selects its type.
 * The plus and minus buttons adjust price and amount by a step that grows with each press.
 * AddToShopButton may first ask before the last of an unplanted crop is sold, then AddItem passes
 * the listing to shopBuilding, deducts it from storage and saves. Each closing path reactivates
 * shopObject, hides shopBackButton and deactivates this screen's parent.
 */
using UnityEngine;

public class ShopSelectBuilding : MonoBehaviour {

    public ButtonHandler backToFrontStoreButton;

    public ButtonHandler changeToBarnButton;

    public ButtonHandler changeToSiloButton;

    public tk2dSprite barnButtonBack;

    public tk2dSprite siloButtonBack;

    public ButtonHandler addToShopButton;

    public ButtonHandler addMoneyButton;

    public ButtonHandler minusMoneyButton;

    public ButtonHandler addAmountButton;

    public ButtonHandler minusAmountButton;

    public GameObject shopBackButton;

    public GameObject shopObject;

    public GameObject centerCamera;

    public ShopBuilding shopBuilding;

    public GameObject siloSelect;

    public GameObject barnSelect;

    public tk2dTextMesh objectAmountLabel;

    public tk2dTextMesh objectMoneyLabel;

    public tk2dTextMesh objectTypeLabel;

    public tk2dSprite objectTypeSprite;

    public tk2dTextMesh visitorsLabel;

    private MapController.ObjectTypes objectType;

    private string objectName;

    private int objectAmount;

    private int objectCost;

    /// <summary>
    /// Amount step, reset and grown the same way as objectCostAdd.
    /// </summary>
    private int objectAmountAdd;

    /// <summary>
    /// Price step for the next money change. LateUpdate resets it to 1 on each mouse press-down,
    /// and every change raises it by 1, so successive changes within one press are each one larger
    /// than the last. From cost 10, steps 1, 2 and 3 give 11, 13 and 16.
    /// </summary>
    private int objectCostAdd;

    private double lastDelayTime;

    /// <summary>
    /// Seconds a money button must stay held before each repeated change; at 60 frames per second
    /// that is roughly every 13 frames, since the test is strictly greater.
    /// </summary>
    private const float HELD_TRIGGER_TIME = 0.2f;

    private ObjectAmounts objectAmounts;

    private ObjectValues objectValues;

    /// <summary>
    /// Hold time shared by both money buttons; cleared on release and after each repeat.
    /// </summary>
    private float timeHeld;

    /// <summary>
    /// True only once a grid item has been tapped since the screen was enabled; gates both the HUD
    /// contents and AddToShopButton.
    /// </summary>
    private bool itemSet = false;

    // Use this for initialization
    void Start () {
        // Release events drive navigation and click events drive single changes. The two money
        // buttons also get hold and release events for auto-repeat; the amount buttons have no
        // hold handler.
        this.backToFrontStoreButton.buttonReleaseEventCustom += new ButtonHandlerReleaseCustom (this.BackToFrontStoreButton);
        this.changeToBarnButton.buttonReleaseEventCustom += new ButtonHandlerReleaseCustom(this.ChangeToBarnButton);
        this.changeToSiloButton.buttonReleaseEventCustom += new ButtonHandlerReleaseCustom(this.ChangeToSiloButton);
        this.addToShopButton.buttonClickEventCustom += new ButtonHandlerClickCustom (this.AddToShopButton);
        this.addMoneyButton.buttonClickEventCustom += new ButtonHandlerClickCustom (this.AddMoneyButton);
        this.addMoneyButton.buttonHoldEvent += new ButtonHandlerHolding(this.AddMoneyButtonHeld);
        this.addMoneyButton.buttonReleaseEvent += new ButtonHandlerRelease(this.ButtonReleased);
        this.minusMoneyButton.buttonClickEventCustom += new ButtonHandlerClickCustom (this.MinusMoneyButton);
        this.minusMoneyButton.buttonHoldEvent += new ButtonHandlerHolding(this.MinusMoneyButtonHeld);
        this.minusMoneyButton.buttonReleaseEvent += new ButtonHandlerRelease(this.ButtonReleased);
        this.addAmountButton.buttonClickEventCustom += new ButtonHandlerClickCustom (this.AddAmountButton);
        this.minusAmountButton.buttonClickEventCustom += new ButtonHandlerClickCustom (this.MinusAmountButton);
    }
	
    /// <summary>
    /// Wheat and its minimum price are preset, but itemSet is false, so the HUD shows blanks and
    /// the add button does nothing until a grid item is tapped.
    /// </summary>
    void OnEnable () {
        shopBuilding.alert.SetActive (false);
        objectValues = ObjectValues.Instance();
        objectAmounts = ObjectAmounts.Instance();
        itemSet = false;
        objectType = MapController.ObjectTypes.Wheat;
        objectName = "Wheat";
        objectAmount = 0;
        objectCost = objectValues.GetShopMinCost(objectType);
        UpdateVisitorsLabel();
        UpdateHUD();
    }

    /// <summary>
    /// Counts characters whose GameObject is active; when the saved list is empty the label keeps
    /// its previous text.
    /// </summary>
    public void UpdateVisitorsLabel() {
        if (SaveSystem.Instance().characters.Count > 0) {
            int enabledChars = 0;
            Character[] charactersArray = SaveSystem.Instance().characters.ToArray();
            for (int i = 0; i < charactersArray.Length; i++) {
                if (charactersArray[i].gameObject.activeSelf) {
                    enabledChars++;
                }
            }
            visitorsLabel.text = enabledChars.ToString();
        }
    }

    private void BackToFrontStoreButton(int buttonID) {
        shopObject.SetActive(true);
        this.shopBackButton.SetActive(false);
        base.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivating this screen any other way still restores the front store; when a closing path
    /// has already reactivated shopObject, nothing more happens here.
    /// </summary>
    void OnDisable() {
        if (!shopObject.activeSelf) {
            shopObject.SetActive(true);
            this.shopBackButton.SetActive(false);
            base.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The chosen tab is drawn at full brightness and the other at half grey, and only the matching
    /// storage grid stays active.
    /// </summary>
    private void ChangeToBarnButton(int buttonID) {
        this.changeToBarnButton.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f);
        this.changeToSiloButton.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f);
        this.barnButtonBack.color = new Color(1f, 1f, 1f);
        this.siloButtonBack.color = new Color(0.5f, 0.5f, 0.5f);
        this.siloSelect.SetActive (false);
        this.barnSelect.SetActive (true);
    }

    /// <summary>
    /// Mirror of ChangeToBarnButton with the silo tab chosen.
    /// </summary>
    private void ChangeToSiloButton(int buttonID) {
        this.changeToBarnButton.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f);
        this.changeToSiloButton.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f);
        this.barnButtonBack.color = new Color(0.5f, 0.5f, 0.5f);
        this.siloButtonBack.color = new Color(1f, 1f, 1f);
        this.siloSelect.SetActive (true);
        this.barnSelect.SetActive (false);
    }

    /// <summary>
    /// Acts only when an item is selected with a positive amount and a positive price.
    /// </summary>
    private void AddToShopButton( int buttonID ) {
        if (objectAmount > 0 && objectCost > 0 && itemSet) {
            itemSet = true;
            bool alertNotice = false;
            // Warns when the listing would empty storage of a crop and none of that crop is
            // planted; with 2 Wheat stored and 2 listed, 2 - 2 = 0 triggers the prompt.
            if (objectValues.GetObjectGroup (objectType) == ObjectValues.ObjectGroupType.Crop &&
                objectAmounts.GetObject (objectType) - objectAmount <= 0 && !Crop.CheckIfCropsPlanted (objectType)) {
                alertNotice = true;
            } else {
                alertNotice = false;
            }
            if (alertNotice) {
                // A dialog already on screen drops this press. The prompt is centred on the main
                // camera's x and y, and only a YES answer lists the item.
                if (!AVMsgBox.IsShowingDialog ()) {
                    AVMsgBox.Show ("Last Crop", "Use Last Crop?",
                        AVMsgBoxType.YES_NO, new AVMsgBoxHandler((AVMsgBoxResponse response) => {
                        if (response == AVMsgBoxResponse.YES) {
                            AddItem ();
                        }
                    }), new Vector3 (Camera.main.transform.position.x, Camera.main.transform.position.y, 0f-0.4f));
                }
            } else {
                AddItem ();
            }
        }
    }

    void ButtonReleased(object sender, System.EventArgs e) {
        timeHeld = 0;
    }

    /// <summary>
    /// Runs every frame while held; once the accumulated time passes HELD_TRIGGER_TIME it fires one
    /// decrement and starts counting again.
    /// </summary>
    void MinusMoneyButtonHeld(object sender, System.EventArgs e) {
        timeHeld += Time.deltaTime;
        if (timeHeld > HELD_TRIGGER_TIME) {
            timeHeld = 0;
            MinusMoneyButton (0);
        }
    }


    /// <summary>
    /// Same auto-repeat as MinusMoneyButtonHeld, raising the price instead.
    /// </summary>
    void AddMoneyButtonHeld(object sender, System.EventArgs e) {
        timeHeld += Time.deltaTime;
        if (timeHeld > HELD_TRIGGER_TIME) {
            timeHeld = 0;
            AddMoneyButton (0);
        }
    }

    /// <summary>
    /// Lowers the price by the step but never below the shop minimum. With cost 12, step 3 and
    /// minimum 10, 12 - 3 = 9 is not above 10, so the price becomes 10.
    /// </summary>
    private void MinusMoneyButton(int buttonID) {
        lastDelayTime = Time.time;
        int minCost = objectValues.GetShopMinCost (objectType);
        if ( this.objectCost - objectCostAdd  > minCost ) {
            this.objectCost -= objectCostAdd;
        } else {
            this.objectCost = minCost;
        }
        objectCostAdd++;
        UpdateHUD();
    }

    /// <summary>
    /// Raises the price by the step, capped at the shop maximum; the step grows afterwards either
    /// way.
    /// </summary>
    private void AddMoneyButton(int buttonID) {
        lastDelayTime = Time.time;
        int maxCost = objectValues.GetShopMaxCost (objectType);
        if ( this.objectCost + objectCostAdd  < maxCost ) {
            this.objectCost += objectCostAdd;
        } else {
            this.objectCost = maxCost;
        }
        objectCostAdd++;
        UpdateHUD();
    }


    /// <summary>
    /// Adds the step only if the result stays within the stored count and at most 10; otherwise the
    /// amount stays unchanged rather than clamped. With 7 stored, amount 5 and step 3, the 8 is
    /// rejected and 5 remains, while the step still grows to 4.
    /// </summary>
    private void AddAmountButton(int buttonID) {
        lastDelayTime = Time.time;
        if (objectAmount + objectAmountAdd <= objectAmounts.GetObject (objectType) && objectAmount + objectAmountAdd <= 10) {
            this.objectAmount += objectAmountAdd;
        }
        objectAmountAdd++;
        UpdateHUD();
    }

    /// <summary>
    /// Lowers the amount by the step, with a floor of 0.
    /// </summary>
    private void MinusAmountButton(int buttonID) {
        lastDelayTime = Time.time;
        if ( this.objectAmount - objectAmountAdd > 0) {
            this.objectAmount -= objectAmountAdd;
        } else {
            this.objectAmount = 0;
        }
        objectAmountAdd++;
        UpdateHUD();
    }

    /// <summary>
    /// SaveGame runs after both the listing and the stock reduction. Deactivating the parent
    /// triggers OnDisable, which finds shopObject already active.
    /// </summary>
    private void AddItem() {
        shopObject.SetActive(true);
        this.shopBackButton.SetActive(false);
        shopBuilding.SetObject(objectAmount, objectCost, objectType);
        objectAmounts.RemoveObject (objectType, objectAmount);
        base.transform.parent.gameObject.SetActive(false);
        SaveSystem.Instance().SaveGame();
    }

    // Update is called once per frame
    void LateUpdate () {
        // A new press resets both steps to 1, so the acceleration lasts only within one press.
        if (Input.GetMouseButtonDown (0)) {
            objectAmountAdd = 1;
            objectCostAdd = 1;
        }
        if (Input.GetMouseButtonUp (0)) {
            // A release with no hit from RaycastManager closes the screen; a release over a grid
            // item instantiated by ShopStorageList selects it.
            if (RaycastManager.didHit) {
                GameObject tappedObject = RaycastManager.hitObject;
                string tappedName = tappedObject.transform.name;

                if (tappedName == "BarnSiloItemShop(Clone)") {
                    // The item's ItemShop collider is on only for this second raycast, reaching 10
                    // units from the main camera, and is switched off again afterwards.
                    tappedObject.transform.FindChild ("ItemShop").GetComponent<BoxCollider> ().enabled = true;
                    Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast (ray, out hit, 10f)) {
                        if (hit.transform.name == "ItemShop") {
                            itemSet = true;
                            MapController.ObjectTypes type = hit.transform.parent.GetComponent<ShopStoragePrefab> ().objectType;
                            objectType = type;
                            objectName = objectValues.GetObjectName (type);
                            // Selection starts at 1 unit when any are stored, else 0, and resets
                            // the price to the shop minimum.
                            if (ObjectAmounts.Instance().GetObject (objectType) > 0) {
                                objectAmount = 1;
                            } else {
                                objectAmount = 0;
                            }
                            objectCost = objectValues.GetShopMinCost (type);
                            UpdateHUD ();
                        }
                    }
                    tappedObject.transform.FindChild ("ItemShop").GetComponent<BoxCollider> ().enabled = false;
                }
            } else {
                shopObject.SetActive (true);
                this.shopBackButton.SetActive (false);
                base.transform.parent.gameObject.SetActive (false);
            }
        }
        Vector3 frontCameraPos = Camera.main.transform.position;
        // Eases the main camera toward centerCamera by 5% of the remaining x and y gap each frame,
        // keeping z; a 10-unit gap closes by 0.5, then 0.475, and so on.
        Vector3 moveDistance = (centerCamera.transform.position - frontCameraPos) * 0.05f;
        Camera.main.transform.position += new Vector3 (moveDistance.x, moveDistance.y, 0);
    }

    private void UpdateHUD() {
        if (itemSet) {
            this.objectTypeSprite.gameObject.SetActive(true);
            this.objectAmountLabel.text = objectAmount.ToString();
            // With a quantity, the money label shows the total, so 3 at 15 shows 45; with none, it
            // shows the unit price.
            if (objectAmount > 0) {
                this.objectMoneyLabel.text = (objectAmount * objectCost).ToString();
            } else {
                this.objectMoneyLabel.text = objectCost.ToString();
            }
            this.objectTypeLabel.text = objectName;
            this.objectTypeSprite.SetSprite(ObjectValues.Instance().GetSpriteName(objectType));
        } else {
            this.objectAmountLabel.text = "0";
            this.objectTypeLabel.text = "";
            this.objectMoneyLabel.text = "0";
            this.objectTypeSprite.gameObject.SetActive(false);
        }
    }
}
