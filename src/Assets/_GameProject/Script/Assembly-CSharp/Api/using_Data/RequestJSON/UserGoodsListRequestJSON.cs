/*
 * Builds a goods list request whose goods_type is one of the three constants below. The
 * constructor stores the passed string without checking it.
 */
using System;

[Serializable]
public class UserGoodsListRequestJSON : IRequestJSON
{
    public const string Decoration = "deco";
    public const string StageBoost = "boost";
    public const string PuzzleBoost = "puzzle";

    public Request request;

    [Serializable]
    public class Request
    {
        public string goods_type;
    }

    public UserGoodsListRequestJSON(string type)
    {
        request = new Request
        {
            goods_type = type
        };
    }
}
