/*
 * Fills a string-to-object dictionary through chained Add calls and returns it from Build.
 */
using System.Collections.Generic;

public class AnalyticsParameterBuilder
{
    private Dictionary<string,object> dictionary;

    public AnalyticsParameterBuilder(Dictionary<string,object> dictionary = null)
    {
        // A passed-in dictionary is used as is, so Add writes into it.
        this.dictionary = dictionary != null ? dictionary : new Dictionary<string, object>();
    }

    public AnalyticsParameterBuilder ()
        : this(null)
    {
    }

    #region PARAMETERS

    public AnalyticsParameterBuilder Add(string key, object value)
    {
        // Dictionary.Add throws on a duplicate or null key.
        dictionary.Add(key,value);
        return this;
    }

    #endregion

    #region BUILD

    public Dictionary<string,object> Build()
    {
        return dictionary;
    }

    #endregion
}
