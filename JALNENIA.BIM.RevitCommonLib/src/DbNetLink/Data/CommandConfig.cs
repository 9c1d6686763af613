/*
 * Plain holders for a SQL command: the base carries the text and a ListDictionary of parameters,
 * the query form adds a CommandBehavior, and the update form adds a second ListDictionary of
 * filter parameters. The Sql constructors leave every dictionary null.
 */
using System.Collections.Specialized;
using System.Data;

namespace JALNENIA.BIM.RevitCommonLib.DbNetLink.Data
{
    public class CommandConfig
    {
        public string Sql;
        public ListDictionary Params;
        public CommandConfig() { }
        public CommandConfig(string Sql) { this.Sql = Sql; }
    }

    public class QueryCommandConfig : CommandConfig
    {
        public CommandBehavior Behavior;
        public QueryCommandConfig() { }
        public QueryCommandConfig(string Sql) { this.Sql = Sql; }
    }

    public class UpdateCommandConfig : CommandConfig
    {
        public ListDictionary FilterParams;
        public UpdateCommandConfig() { }
        public UpdateCommandConfig(string Sql) { this.Sql = Sql; }
    }
}
