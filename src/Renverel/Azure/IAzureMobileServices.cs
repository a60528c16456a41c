/*
 * Declares a callback-based contract for a mobile backend covering login, insert, update, delete,
 * lookup by id, filtered reads and full reads.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Linq.Expressions;

namespace Renverel.Azure
{
    /* general interface for a mobile service with a table controller */
    public interface IAzureMobileServices
    {
        bool Initialised();

        void Insert<T>(T item, Action<AzureResponse<T>> callback = null) where T : class;

        void Update<T>(T item, Action<AzureResponse<T>> callback = null) where T : class;

        void LoginAsync(
            AuthenticationProvider provider,
            string Token,
            Action<AzureResponse<MobileServiceUser>> callback
        );

        /// <summary>
        /// Delete reports back an object-typed response rather than one typed as the deleted item.
        /// </summary>
        void Delete<T>(T item, Action<AzureResponse<object>> callback = null) where T : class;

        /// <summary>
        /// The predicate is an expression tree, so an implementation can inspect or translate it
        /// instead of only running it.
        /// </summary>
        void Where<T>(Expression<Func<T, bool>> predicate,
            Action<AzureResponse<List<T>>> callback) where T : class;

        void Lookup<T>(int id, Action<AzureResponse<T>> callback) where T : class;

        void Read<T>(Action<AzureResponse<List<T>>> callback) where T : class;
    }
}
