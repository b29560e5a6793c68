/*
 * Holds a goods list reply as an array of entries, each with a goods id, held count, category ids,
 * dates, season month and rare id.
 */
using System;

[Serializable]
public class UserGoodsListResponseJSON : IResponseJSON
{
    public Response[] response;

    [Serializable]
    public class Response
    {
        public int[] category_ids;
        public int goods_id;
        public int have_number;
        public string get_date;
        public string release_date;
        public int season_month;
        public int rare_id;
    }
}
