/*
 * Defines extension methods on IDataAccessObject (Create, Save, Remove, a main-thread call and a
 * property-name helper) and the EventInfo class, which maps rows of the event_info table through
 * SQLite attributes. All row operations go through one shared connection held in a static
 * property. That connection must be assigned before any row operation; while it is unset or gone,
 * Create, Save and Remove return false.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Linq.Expressions;

using SQLite;

using EvdaFen.Threading;

namespace MeSocial.Models.DB
{
    #region Extension methods
    /// <summary>
    /// <see cref="IDataAccessObject"/> extension methods
    /// </summary>
    public static class IDataAccessObjectExtensionMethods
    {
        private const string WrongExpressionMessage = "Wrong expression\nshould be called with expression like\n() => PropertyName";
        private const string WrongUnaryExpressionMessage = "Wrong unary expression\nshould be called with expression like\n() => PropertyName";

        /// <summary>
        /// A WeakReference does not keep the connection alive; before it is set, or once the
        /// connection has been collected, Connection reads null.
        /// </summary>
        private static WeakReference _connectionReference = new WeakReference(null);
        /// <summary>
        /// This property should be set in main thread.
        /// </summary>
        public static ISQLiteConnection Connection
        {
            get
            {
                var connection = _connectionReference.Target as ISQLiteConnection;
                return connection;
            }
            set
            {
                _connectionReference.Target = value;
            }
        }

        /// <summary>
        /// Inserts while holding a lock on the connection object, and returns true only when Insert
        /// reports more than zero rows.
        /// </summary>
        public static bool Create(this IDataAccessObject dao)
        {
            var connection = Connection;
            if (connection != null)
            {
                lock (connection)
                {
                    return connection != null && connection.Insert(dao) > 0;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Save and Remove return true only when Update or Delete changes at least one row, and
        /// false when there is no connection.
        /// </summary>
        public static bool Save(this IDataAccessObject dao)
        {
            var connection = Connection;
            return connection != null && connection.Update(dao) > 0;
        }

        public static bool Remove(this IDataAccessObject dao)
        {
            var connection = Connection;
            return connection != null && connection.Delete(dao) > 0;
        }

        public static void InvokeOnMainThread(this IDataAccessObject dao, Action action)
        {
            UIThreadDispatcher.Instance.InvokeOrEnqueueOnMainThread(action);
        }

        /// <summary>
        /// Turns an expression such as () =&gt; ETitle into the string "ETitle". It throws
        /// ArgumentException unless the body is a property access, the property is declared on
        /// target's type or a base of it (checked only when target is not null), and its getter is
        /// not static.
        /// </summary>
        public static string GetPropertyNameFromExpression<T>(this IDataAccessObject target, Expression<Func<T>> expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException("expression");
            }
            MemberExpression memberExpression = FindMemberExpression(expression);
            if (memberExpression == null)
            {
                throw new ArgumentException(WrongExpressionMessage, "expression");
            }
            PropertyInfo property = memberExpression.Member as PropertyInfo;
            if (property == null)
            {
                throw new ArgumentException(WrongExpressionMessage, "expression");
            }
            if (property.DeclaringType == null)
            {
                throw new ArgumentException(WrongExpressionMessage, "expression");
            }
            if (target != null && !property.DeclaringType.IsAssignableFrom(target.GetType()))
            {
                throw new ArgumentException(WrongExpressionMessage, "expression");
            }
            MethodInfo methodInfo = property.GetGetMethod(true);
            if (methodInfo.IsStatic)
            {
                throw new ArgumentException(WrongExpressionMessage, "expression");
            }
            string propertyName = property.Name;
            return propertyName;
        }

        private static MemberExpression FindMemberExpression<T>(Expression<Func<T>> expression)
        {
            // A body like () => (object)EId arrives wrapped in a Convert node, so the member is
            // taken from its operand. Any other body that is not a member access gives null, which
            // the caller rejects.
            if (expression.Body is UnaryExpression)
            {
                UnaryExpression body = (UnaryExpression)expression.Body;
                MemberExpression memberExpression = body.Operand as MemberExpression;
                if (memberExpression == null)
                {
                    throw new ArgumentException(WrongUnaryExpressionMessage, "expression");
                }
                return memberExpression;
            }
            return expression.Body as MemberExpression;
        }
    }
    #endregion

    /// <summary>
    /// Maps one event_info row. EventObject decodes EInfo, Condition and Prize as JSON text, and
    /// the Prize text must be an object whose "prize" entry is an array.
    /// </summary>
    [Table("event_info")]
    public class EventInfo : IDataAccessObject
    {
        public EventInfo() {}

        [PrimaryKey][Column("e_id")]
        public int EId { get; set; }

        [Column("e_title")]
        public string ETitle { get; set; }

        [Column("e_content")]
        public string EContent { get; set; }

        [Column("e_desc")]
        public string EDesc { get; set; }

        [Indexed][Column("enable")]
        public string Enable { get; set; }

        [Column("app")]
        public string App { get; set; }

        [Indexed][Column("platform")]
        public string Platform { get; set; }

        [Column("e_info")]
        public string EInfo { get; set; }

        [Indexed][Column("version_type")]
        public string VersionType { get; set; }

        [Column("version_info")]
        public string VersionInfo { get; set; }

        [Column("challenge_function")]
        public string ChallengeFunction { get; set; }
        
        [Column("condition")]
        public string Condition { get; set; }

        [Column("prize")]
        public string Prize { get; set; }

        [Column("last_update")]
        public int LastUpdate { get; set; }
    }
}
