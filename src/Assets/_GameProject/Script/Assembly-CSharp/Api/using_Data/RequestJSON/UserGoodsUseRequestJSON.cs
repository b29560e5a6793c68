/*
 * Builds a goods use request whose type is always the PuzzleBoost constant, so only the goods id
 * changes.
 */
using System;

[Serializable]
public class UserGoodsUseRequestJSON : IRequestJSON
{
    public Request request;

    [Serializable]
    public class Request
    {
        public string goods_type;
        public int goods_id;
    }

    public UserGoodsUseRequestJSON(int id)
    {
        request = new Request
        {
            goods_type = UserGoodsListRequestJSON.PuzzleBoost,
            goods_id = id
        };
    }
}
