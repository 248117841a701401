// A small stand-in for ServiceStack.Redis's RedisClient, written for this project.
// It holds only the members the client calls (the constructor and Get) and hands
// them on to StackExchange.Redis.
using StackExchange.Redis;

namespace ServiceStack.Redis
{
    public class RedisClient
    {
        private readonly ConnectionMultiplexer connection;
        private readonly IDatabase database;

        public RedisClient(string host, int port, string password, long db)
        {
            var options = new ConfigurationOptions
            {
                Password = string.IsNullOrEmpty(password) ? null : password,
                DefaultDatabase = (int)db,
                AbortOnConnectFail = true,
            };
            options.EndPoints.Add(host, port);
            connection = ConnectionMultiplexer.Connect(options);
            database = connection.GetDatabase((int)db);
        }

        /// <summary>Value of <paramref name="key"/> as bytes, or null when the key is missing.</summary>
        public byte[] Get(string key)
        {
            return (byte[])database.StringGet(key);
        }
    }
}
