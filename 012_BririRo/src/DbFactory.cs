/*
 * Provides the provider-neutral IDbFactory that dialect-specific factories override. Connections
 * and connection strings come from a static DefaultProviderFactory, the SQL builders throw
 * NotImplementedException, and parameter work is delegated to ParameterCollection. A static
 * registry of IDbConfigProvider objects lets NewSession turn a configuration name into a Session
 * bound to whichever factory claims it. Each factory instance also lazily caches one Updater and
 * one Loader per mapped type, under a lock.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using BririRo.Dialects;
using BririRo.IO;

namespace BririRo
{
    public class DbFactory : IDbFactory
    {
        /// <summary>
        /// Per-instance caches keyed by mapped type, guarded by locking the dictionary itself.
        /// </summary>
        private Dictionary<System.Type, Updater> _updaters = new Dictionary<Type, Updater>();
        private Dictionary<System.Type, Loader> _loaders = new Dictionary<Type, Loader>();

        #region 字段和属性

        /// <summary>
        /// Shared by all instances and subclasses that do not override Connection or
        /// ConnectionString. While it is null, those methods throw NotImplementedException.
        /// </summary>
        private static DbProviderFactory _defaultProviderFactory;
        public static DbProviderFactory DefaultProviderFactory
        {
            get { return _defaultProviderFactory; }
            set { _defaultProviderFactory = value; }
        }

        #endregion
        
        #region 创建连接等

        /// <summary>
        /// Registration order is the order in which NewSession asks the providers.
        /// </summary>
        private static List<IDbConfigProvider> _configProviders
            = new List<IDbConfigProvider>();

        public static void RegisterConfigProvider(IDbConfigProvider provider)
        {
            lock (_configProviders)
            {
                _configProviders.Add(provider);
            }
        }

        public static void RegisterConfigProvider<T>()
            where T : IDbConfigProvider, new()
        {
            RegisterConfigProvider(new T());
        }

        /// <summary>
        /// 根据配置项名称新建会话
        /// </summary>
        /// <param name="configName">配置项名称</param>
        /// <returns>新会话对象</returns>
        public static Session NewSession(string configName)
        {
            // The lock stays held while a provider resolves the name and builds the session, so
            // registrations wait until the lookup ends. The first non-null connection string wins,
            // and later providers are not asked.
            lock (_configProviders)
            {
                foreach (var prod in _configProviders)
                {
                    var connStr = prod.GetConnectionString(configName);
                    if (connStr != null) return prod.GetFactory().Session(connStr);
                }
            }
            // Reached when no provider knows the name, including when none are registered.
            throw new ArgumentException(string.Format("{0} is not a valid configuration item name"
                , configName ?? "null"));
        }

        public virtual string FactoryId
        {
            get { throw new NotImplementedException("Property FactoryId is not implemented and no default ProviderFactory is defined"); }
        }

        /// <summary>
        /// Hook for subclasses to wrap readers; the base returns the reader unchanged.
        /// </summary>
        public virtual IDataReader Reader(IDataReader reader)
        {
            return reader;
        }

        public virtual IDbConnection Connection(string connectionString)
        {
            // The connection is returned unopened, and the caller owns and disposes it.
            if (DefaultProviderFactory != null)
            {
                var conn = DefaultProviderFactory.CreateConnection();
                conn.ConnectionString = connectionString;
                return conn;
            }
            else throw new NotImplementedException("Method Connection is not implemented and no default ProviderFactory is defined");
        }

        public virtual Session Session(string connectionString)
        {
            return new Session(this, connectionString);
        }

        public virtual Session Session(string user, string password, string service)
        {
            // Goes through the virtual ConnectionString, so a subclass that overrides it also
            // changes this overload.
            return new Session(this, ConnectionString(user, password, service));
        }

        public virtual BaseDialect Dialect()
        {
            return new BaseDialect();
        }

        public virtual decimal NativeParse(string value)
        {
            // decimal.Parse uses the current culture and throws FormatException on text it cannot
            // read.
            return decimal.Parse(value);
        }
        #endregion

        #region IO
        /// <summary>
        /// Lookup and creation both happen under the lock so each type gets only one updater
        /// created.
        /// </summary>
        public virtual Updater GetUpdater(Type type)
        {
            Updater updater;
            lock (_updaters)
            {
            if (!_updaters.TryGetValue(type, out updater))
            {
                lock (_updaters)
                {
                    if (!_updaters.TryGetValue(type, out updater))
                    {
                        updater = CreateUpdater(type);
                        _updaters[type] = updater;
                    }
                }
            }
            }
            return updater;
        }

        /// <summary>
        /// Override point for a specialised Updater. It runs at most once per type per factory,
        /// inside the cache lock.
        /// </summary>
        protected virtual Updater CreateUpdater(Type type)
        {
            return new Updater(type);
        }

        public Loader GetLoader(Type type)
        {
            Loader loader;
            lock (_loaders)
            {
            if (!_loaders.TryGetValue(type, out loader))
            {
                lock (_loaders)
                {
                    lock (_loaders)
                    {
                        if (!_loaders.TryGetValue(type, out loader))
                        {
                            loader = new Loader(type);
                            // Build runs before the loader is stored, and inside the lock, so no
                            // caller receives an unbuilt loader.
                            loader.Build();
                            _loaders[type] = loader;
                        }
                    }
                }
            }
            }
            return loader;
        }

        /// <summary>
        /// Shares the _loaders cache with GetLoader(Type), keyed by typeof(T).
        /// </summary>
        public TypedLoader<T> GetLoader<T>()
        {
            Loader loader;
            TypedLoader<T> tLoader = null;
            var type = typeof(T);
            lock (_loaders)
            {
            if (!_loaders.TryGetValue(type, out loader))
            {
                lock (_loaders)
                {
                    lock (_loaders)
                    {
                        if (!_loaders.TryGetValue(type, out loader))
                        {
                            tLoader = new TypedLoader<T>();
                            tLoader.Build();
                            _loaders[type] = tLoader;
                        }
                    }
                }
            }
            else
            {
                // If GetLoader(Type) cached this type as a plain Loader, each call builds and
                // returns a new TypedLoader<T> and leaves the cached entry in place.
                if (loader is TypedLoader<T>)
                    tLoader = (TypedLoader<T>)loader;
                else
                {
                    tLoader = new TypedLoader<T>();
                    tLoader.Build();
                }
            }
            }
            return tLoader;
        }
        #endregion

        #region 数据库命令和参考相关
        public virtual string ConnectionString(string user, string password, string service)
        {
            if (DefaultProviderFactory != null)
            {
                var builder = DefaultProviderFactory.CreateConnectionStringBuilder();

                // Null or empty parts are left out. For example, user sa and service db1 without a
                // password give only User ID and Data Source.
                if (!string.IsNullOrEmpty(user)) builder.Add("User ID", user);
                if (!string.IsNullOrEmpty(password)) builder.Add("Password", password);
                if (!string.IsNullOrEmpty(service)) builder.Add("Data Source", service);

                return builder.ConnectionString;
            }
            else
                throw new NotImplementedException("Method Connection is not implemented and no default ProviderFactory is defined");
        }

        public virtual void FillParamData(IDbCommand cmd, ParameterCollection parameters, bool excludeNull)
        {
            parameters.FillParamData(cmd, excludeNull, null);
        }

        public virtual string GetParFilter(ParameterCollection parameters, bool treatNull)
        {
            throw new NotImplementedException("Method GetParFilter is not implemented");
        }

        public virtual void AddParameterWithValue(IDbCommand cmd, string name, object value)
        {
            ParameterCollection.AddWithValue(cmd, name, value);
        }

        /// <summary>
        /// The base assigns the value unchanged, and providers needing a special type for long
        /// strings can override it.
        /// </summary>
        public virtual void PrepareBigStringParameter(IDataParameter parameter, object value)
        {
            parameter.Value = value;
        }

        public virtual void PrepareParameter(IDataParameter parameter, object value)
        {
            ParameterCollection.SetWithValue(parameter, value);
        }
        #endregion

        #region SQL语句相关
        public virtual string CreateMergeCommand(string table, IEnumerable<string> dataFields
            , IEnumerable<string> keyFields)
        {
            throw new NotImplementedException("Method CreateMergeCommand is not implemented");
        }

        public virtual string CreateInsertCommand(string table, IEnumerable<string> dataFields)
        {
            throw new NotImplementedException("Method CreateInsertCommand is not implemented");
        }

        public virtual string GetNextSequenceValue(string sequence)
        {
            throw new NotImplementedException("Method GetNextSequenceValue is not implemented");
        }
        public virtual string GetCurrentSequenceValue(string sequence)
        {
            throw new NotImplementedException("Method GetCurrentSequenceValue is not implemented");
        }
        #endregion
    }
}
