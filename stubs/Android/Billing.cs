/*
 * Stand-in for the billing library play.billing.v3. It connects at once and answers as a store
 * where nothing has been bought: no purchased items, and a purchase that does not succeed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;

namespace play.billing.v3
{
    public interface IPlayListener
    {
        void Connected();
        void Disconnected();
    }

    public abstract class Request
    {
        public int RequestId { get; protected set; }
        public string ItemType { get; protected set; }
    }

    public class Buy : Request
    {
        public string Sku { get; private set; }

        public Buy(string sku, int requestId, string itemType, string developerPayload)
        {
            Sku = sku;
            RequestId = requestId;
            ItemType = itemType;
        }
    }

    public class GetPurchases : Request
    {
        public GetPurchases(string itemType, int requestId)
        {
            ItemType = itemType;
            RequestId = requestId;
        }
    }

    public class Response
    {
        public bool Success { get; set; }
    }

    public class GetPurchasesResponse : Response
    {
        public List<string> PurchasedItems { get; set; }
    }

    public class BillingService : IDisposable
    {
        private readonly IPlayListener _listener;

        /// <summary>
        /// Answers the requests in place of the stand-in's own answer, that nothing is bought.
        /// </summary>
        public static Func<Request, Response> Store { get; set; }

        public bool Connected { get; private set; }

        public BillingService(Context context, IPlayListener listener, string signature)
        {
            _listener = listener;
        }

        public Task Connect()
        {
            Connected = true;
            _listener.Connected();
            return Task.CompletedTask;
        }

        public Task<T> SendRequest<T>(Request request) where T : Response
        {
            return Task.FromResult((T)(Store ?? Unpaid)(request));
        }

        public void Dispose()
        {
            if (!Connected) return;
            Connected = false;
            _listener.Disconnected();
        }

        private static Response Unpaid(Request request)
        {
            if (request is GetPurchases)
                return new GetPurchasesResponse { Success = true, PurchasedItems = new List<string>() };
            Console.WriteLine("The store stand-in does not sell " + ((Buy)request).Sku);
            return new Response { Success = false };
        }
    }
}
