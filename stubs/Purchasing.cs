// Stands in for Unity IAP (UnityEngine.Purchasing), the in-app billing store under InAppManager: every purchase
// answers unpaid unless a test's own call marked it paid; a paid one stays pending until confirmed.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum PurchaseProcessingResult
	{
		Complete,
		Pending,
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
	}

	public class ProductDefinition
	{
		public string id;
	}

	public class Product
	{
		public ProductDefinition definition;
		public string receipt;
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
		void ConfirmPendingPurchase(Product product);
	}

	public static class UnityPurchasing
	{
		// Product ids whose next purchase is paid: only a test's own MarkPaid puts one here.
		private static List<string> m_lPaidIds = new List<string>();
		// Paid and not yet confirmed: handed again to the listener at each start, as the store does.
		private static List<Product> m_lPending = new List<Product>();

		private class Controller : IStoreController
		{
			public IStoreListener m_pListener;

			public void InitiatePurchase(string productId)
			{
				Product product = new Product { definition = new ProductDefinition { id = productId } };
				if (!m_lPaidIds.Remove(productId))
				{
					m_pListener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"" + productId + "\"}";
				Deliver(product);
			}

			public void ConfirmPendingPurchase(Product product)
			{
				m_lPending.RemoveAll(pending => pending.receipt == product.receipt);
			}

			public void Deliver(Product product)
			{
				if (m_pListener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product }) == PurchaseProcessingResult.Pending)
				{
					if (!m_lPending.Contains(product))
						m_lPending.Add(product);
				}
				else
					m_lPending.Remove(product);
			}
		}

		public static void Initialize(IStoreListener listener)
		{
			Controller controller = new Controller { m_pListener = listener };
			listener.OnInitialized(controller);
			foreach (Product product in m_lPending.ToArray())
				controller.Deliver(product);
		}

		// For tests: the player pays for the next purchase of this product.
		public static void MarkPaid(string productId)
		{
			m_lPaidIds.Add(productId);
		}
	}
}
