using System.Collections.Generic;

/// <summary>
/// The content list as the server sends it: {"data":[...]}, one entry per item in server order.
/// </summary>
public class FeedData
{
    public List<Datum> data;
}
