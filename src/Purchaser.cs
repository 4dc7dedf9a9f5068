using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SocialPlatforms;
using UnityEngine.Analytics;
using UnityEngine.Events;

public class Purchaser : MonoBehaviour, IStoreListener
{
    [Header("покупки")]
    public _products_id[] products;
    [Header("стандартные действия")]
    public UnityEvent       fail_action;
    public UnityEvent       cancel_action;
    public UnityEvent       fail_purchase;
    [Header("восстановление покупок")]
    public UnityEvent       restore_action;
    public UnityEvent       restore_fail_action;
    private IStoreController m_StoreController; // The Unity Purchasing system.
    private IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    [System.Serializable]
    public class _products_id
    {
        [TooltipAttribute("пример: infinity_fuel")] 
        public string   name;
        [TooltipAttribute("пример: com.selrobex.hellrider2.infinity_fuel")] 
        public string   ID;
        [TooltipAttribute("consumable - восстанавливаемые(деньги), non-consumable - не восстанавливаемые (персонажи), subscription - подписки на какое-то время")]
        public ProductType P_type;
        internal string cost = "";
        public UnityEvent       OnSuccess;
    }
    void Awake()
    {
        check_initialization();
    }

    public void check_initialization()
    {
        // Skips the rebuild once a controller has been stored.
        if (m_StoreController == null)
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach(_products_id ID in products)
                builder.AddProduct(ID.ID, ID.P_type);
            // Initialization is asynchronous and ends in OnInitialized or OnInitializeFailed.
            // Until then Purchase reports fail_action.
            UnityPurchasing.Initialize(this, builder);
        }
    }
    public bool PurchaseEnable() // для проверки восстановленных покупок
    {
        // True once initialization has succeeded.
        if (m_StoreController != null) return true;
        return false;
    }
    public void Purchase(string name)
    {
        // The wait indicator is shown with a 4-second timer before any check, and each failure
        // path below hides it.
        G.NUI.wait_pur.GetComponent<wait_purchaise>().timer = 4.0f;
        G.NUI.wait_pur.gameObject.active = true;
        if (m_StoreController != null)
        {
            bool prod_is_founded = false; // если products лист не содержит товара с таким именем, то выключается кружочек ожидания
            foreach(_products_id n in products)
            if(n.name == name)
            {
                var product = m_StoreController.products.WithID(n.ID);
                // A product that is unavailable or not listed starts no purchase, and the
                // indicator is hidden below.
                if (product != null && product.availableToPurchase)
                {
                    prod_is_founded = true;
                    m_StoreController.InitiatePurchase(product);
                }
            }
            if(!prod_is_founded)
            {
                G.NUI.wait_pur.gameObject.active = false;
            }
        }
        else
        {
            G.NUI.wait_pur.gameObject.active = false;
            fail_action.Invoke();
        }
    }
    // Выполняется, когда операция по совершению покупки завершилась неудачей
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        G.NUI.wait_pur.gameObject.active = false;
        // A cancel by the user gets its own event, and every other reason goes to fail_purchase.
        if(failureReason == PurchaseFailureReason.UserCancelled)
        cancel_action.Invoke();
        else fail_purchase.Invoke(); // любая другая ошибка при покупке
    }
    // Выполняется, когда покупки были успешно инициализированы
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Сохраняем реализованные интерфейсы
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
        // Prices are only filled in after initialization. Before that, get_product_cost returns an
        // empty string for a listed name and "?" for an unlisted one.
        get_price();
    }
    public string get_product_cost(string name)
    {
        foreach(_products_id n in products)
        if(n.name == name)
        return n.cost;
        return "?";
    }
    public void get_price()
    {
        if (m_StoreController != null)
        {
            foreach(_products_id n in products)
            n.cost = m_StoreController.products.WithID(n.ID).metadata.localizedPriceString;
        }
    }
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Произошла ошибка инициализации UnityPurchasing
    }
    // Выполняется, когда покупка совершена, и перед тем как она добавится в базу купленных
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Complete is returned for every product, matched or not, so the store does not deliver
        // the purchase again. OnSuccess must grant the content before this returns.
        foreach(_products_id n in products)
        {
            // Matched by store ID with an ordinal comparison, so case must match exactly.
            if (String.Equals(e.purchasedProduct.definition.id, n.ID, StringComparison.Ordinal))
            {
                var product = m_StoreController.products.WithID(n.ID);
                DevToDev.Analytics.RealPayment(product.transactionID, (float)product.metadata.localizedPrice, product.definition.id, product.metadata.isoCurrencyCode);
                // Apple restores also arrive here, so OnSuccess runs again for each restored
                // product.
                n.OnSuccess.Invoke();
                G.NUI.wait_pur.gameObject.active = false;
                break;
            }
        }
        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }
    // Вызывается, если нажата кнопка по восстановлению покупок
    public void RestorePurchases()
    {
        G.NUI.wait_pur.GetComponent<wait_purchaise>().timer = 4.0f;
        G.NUI.wait_pur.gameObject.active = true;
        if (m_StoreController != null)
        {
            // Restoring is handled only on Apple platforms, and elsewhere it reports fail_action.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    m_StoreExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((result) => {
						// The first phase of restoration. If no more responses are received on ProcessPurchase then 
						// no purchases are available to be restored.
                        if(result)
                        {
                            // A true result only means the restore request finished. The restored
                            // items come in through ProcessPurchase.
                            restore_action.Invoke();
                            G.NUI.wait_pur.gameObject.active = false;
                        }
                        else// else если покупки не завершились - ошибка возможно нет интернета
                        {
                            restore_fail_action.Invoke();
                            G.NUI.wait_pur.gameObject.active = false;
                        }
                    });
                }
            }
            else
            {
                G.NUI.wait_pur.gameObject.active = false;
                fail_action.Invoke();
            }
        }
        else// else если покупки не инициализированы
        {
            fail_action.Invoke();
        }
    }
}
