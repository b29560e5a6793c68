// Stand-in for the game's server (not the real server): the stone store (api/store/product, products from
// data/store_products.json), the verification of store purchases (api/verify/googleplay, verify/appstore) and hearts
// bought with stones (api/life/recovery).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		// life/recovery gives this many hearts for LifeRecoveryPrice stones
		public int LifeRecoveryCount = 5;
		// The store transactions verified, by transaction id: each gives its stones once.
		public HashSet<string> VerifiedTransactions { get; } = new HashSet<string>();

		// store/product(product_id[]): the products asked for that the store sells, with their stones.
		private object StoreProduct(ApiRequest request)
		{
			FindUser(request);
			JsonElement ids = ApiRequest.Member(request.Request, "product_id");
			if (ids.ValueKind != JsonValueKind.Array) {
				throw new ApiError(400, "bad request");
			}
			return ids.EnumerateArray().Select(id => StoreProductData.FirstOrDefault(p => p.product_id == id.GetString())).Where(p => p != null).Select(p => new {
				product_id = p.product_id,
				quantity_pay = p.quantity_pay,
				quantity_free = p.quantity_free,
				goods_id = p.goods_id,
				goods_type_id = p.goods_type_id
			}).ToArray();
		}

		// A store purchase verified: its receipt must name its transaction; the product's stones given once per transaction.
		private object Verify(ApiRequest request, string transactionField, string receiptField)
		{
			User user = FindUser(request);
			string productId = ApiRequest.Text(request.Request, "product_id", "");
			string transaction = ApiRequest.Text(request.Request, transactionField, "");
			StoreProductData product = StoreProductData.FirstOrDefault(p => p.product_id == productId);
			if (product == null) {
				throw new ApiError(404, "product not found");
			}
			if (transaction == "" || !ApiRequest.Text(request.Request, receiptField, "").Contains(transaction)) {
				throw new ApiError(400, "レシートが正しくありません");
			}
			if (VerifiedTransactions.Add(transaction)) {
				Give(user, product.goods_type_id, product.goods_id, product.quantity_pay + product.quantity_free);
			}
			return UserFields(user);
		}

		// verify/googleplay(product_id, amount, order_id, purchase_data, data_signature)
		private object VerifyGooglePlay(ApiRequest request)
		{
			return Verify(request, "order_id", "purchase_data");
		}

		// verify/appstore(product_id, single_price, amount_charged, transaction_id, receipt)
		private object VerifyAppstore(ApiRequest request)
		{
			return Verify(request, "transaction_id", "receipt");
		}

		// life/recovery: LifeRecoveryCount hearts for LifeRecoveryPrice stones; refused when short of stones or with the hearts full.
		private object LifeRecovery(ApiRequest request)
		{
			User user = FindUser(request);
			SyncLife(user);
			if (user.life >= user.maxLife) {
				throw new ApiError(409, "ハートが満タンです");
			}
			if (user.stone < LifeRecoveryPrice) {
				throw new ApiError(402, "まほう石が足りません");
			}
			user.stone -= LifeRecoveryPrice;
			Give(user, GoodsHeart, 1, LifeRecoveryCount);
			return UserFields(user);
		}
	}
}
