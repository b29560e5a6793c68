/*
 * Holds a goods use reply giving only the held count after use.
 */
using System;

[Serializable]
public class UserGoodsUseResponseJSON : IResponseJSON
{
    public Response response;

    [Serializable]
    public class Response
    {
        public int have_number;
    }
}
