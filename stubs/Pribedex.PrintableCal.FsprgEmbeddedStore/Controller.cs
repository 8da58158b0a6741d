// Stand-in for the embedded store (Pribedex.PrintableCal.FsprgEmbeddedStore): the billing store
// can't be had here. It answers unpaid: loading the store reports that it loaded and nothing is
// ever bought, so no order is reported, except when a test calls ReceiveOrderForTest itself.
using System;
using System.Windows.Forms;
using Pribedex.PrintableCal.FsprgEmbeddedStore.Model;

namespace Pribedex.PrintableCal.FsprgEmbeddedStore
{
    public enum OrderProcessType
    {
        Detail,
    }

    public class StoreParameters
    {
        public OrderProcessType OrderProcessType { get; set; }

        public string StoreId { get; set; }

        public string ProductId { get; set; }

        public string Language { get; set; }

        public string Referrer { get; set; }
    }

    public class DidLoadStoreEventArgs : EventArgs
    {
    }

    public class DidReceiveOrderEventArgs : EventArgs
    {
        public DidReceiveOrderEventArgs(Order order)
        {
            Order = order;
        }

        public Order Order { get; }
    }

    public delegate void DidLoadStoreHandler(object sender, DidLoadStoreEventArgs e);

    public delegate void DidReceiveOrderEventHandler(object sender, DidReceiveOrderEventArgs e);

    public class Controller
    {
        public event DidLoadStoreHandler DidLoadStore;

        public event DidReceiveOrderEventHandler DidReceiveOrder;

        /// <summary>The browser the store's pages would show in; the stand-in shows none.</summary>
        public WebBrowser WebView { get; set; }

        public void LoadWithParameters(StoreParameters parameters)
        {
            DidLoadStore?.Invoke(this, new DidLoadStoreEventArgs());
        }

        /// <summary>For tests only: nothing in the program calls it. Reports the order as bought.</summary>
        public void ReceiveOrderForTest(Order order)
        {
            DidReceiveOrder?.Invoke(this, new DidReceiveOrderEventArgs(order));
        }
    }
}
