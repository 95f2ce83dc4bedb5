/*
 * Persistence helpers for IDataAccessObject that go through a weakly held IUnitOfWork when one is
 * set, or otherwise write straight to a weakly held SQLite connection. Property-change
 * notifications are resolved from lambda expressions and dispatched on the main thread. UnitOfWork
 * collects pending inserts, updates and deletes in three sets and writes them in one transaction
 * on Commit.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using SQLite;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using EvdaFen.Threading;

namespace EvdaFen.IO
{
	public static class IDataAccessObjectExtensionMethods
	{
		private const string WrongExpressionMessage = "Wrong expression\n" +
			"should be called with expression like\n" +
			"() => PropertyName";

		private const string WrongUnaryExpressionMessage = "Wrong unary expression\n" +
			"should be called with expression like\n" +
			"() => PropertyName";

		static bool WarnedUnitOfWork = false;
		/// <summary>
		/// Weakly held, so the static does not keep the unit of work alive; once it has been
		/// collected, the methods below fall back to direct connection calls.
		/// </summary>
		static WeakReference _UnitOfWork = new WeakReference(null);
		public static IUnitOfWork UnitOfWork
		{
			get
			{
				IUnitOfWork target = _UnitOfWork.Target as IUnitOfWork;
				return target;
			}
			set
			{
				_UnitOfWork.Target = value;
			}
		}

		/// <summary>
		/// Unlike Save and Remove, Create commits right away, which also flushes every other change
		/// pending in the unit of work.
		/// </summary>
		public static void Create(this IDataAccessObject dao)
		{
			IUnitOfWork unitOfWork = UnitOfWork;
			if (unitOfWork != null)
			{
				unitOfWork.MarkNew(dao);
				unitOfWork.Commit();
			}
			else
			{
				Insert(dao);
			}
		}

		public static void Save(this IDataAccessObject dao)
		{
			IUnitOfWork unitOfWork = UnitOfWork;
			if (unitOfWork != null)
			{
				unitOfWork.MarkDirty(dao);
			}
			else
			{
				Update(dao);
			}
		}

		public static void Remove(this IDataAccessObject dao)
		{
			IUnitOfWork unitOfWork = UnitOfWork;
			if (unitOfWork != null)
			{
				unitOfWork.MarkDeleted(dao);
			}
			else
			{
				Delete(dao);
			}
		}

		static WeakReference _Connection = new WeakReference(null);
		public static ISQLiteConnection Connection
		{
			get
			{
				ISQLiteConnection target = _Connection.Target as ISQLiteConnection;
				return target;
			}
			set
			{
				_Connection.Target = value;
			}
		}

		/// <summary>
		/// Returns false when no connection is set or no row was affected.
		/// </summary>
		public static bool Insert(this IDataAccessObject dao)
		{
			ISQLiteConnection connection = Connection;
			return connection != null && connection.Insert(dao) > 0;
		}

		public static bool Update(this IDataAccessObject dao)
		{
			ISQLiteConnection connection = Connection;
			return connection != null && connection.Update(dao) > 0;
		}

		public static bool Delete(this IDataAccessObject dao)
		{
			ISQLiteConnection connection = Connection;
			return connection != null && connection.Delete(dao) > 0;
		}

		public static void RaisePropertyChanged<T>(this IDataAccessObject dao, Expression<Func<T>> property, PropertyChangedEventHandler propertyChanged)
		{
			string propertyName = dao.GetPropertyNameFromExpression<T>(property);
			dao.RaisePropertyChanged(propertyName, propertyChanged);
		}

		/// <summary>
		/// The handler is captured now but invoked on the main thread, either immediately or after
		/// being queued by the dispatcher.
		/// </summary>
		public static void RaisePropertyChanged(this IDataAccessObject dao, string propertyName, PropertyChangedEventHandler propertyChanged)
		{
			var changedArgs = new PropertyChangedEventArgs(propertyName);

			Action changedCall = () =>
			{
				var handler = propertyChanged;
				if (handler != null)
				{
					handler(dao, changedArgs);
				}
			};

			dao.InvokeOnMainThread(changedCall);
		}

		public static void InvokeOnMainThread(this IDataAccessObject dao, Action action)
		{
			UIThreadDispatcher.Instance.InvokeOrEnqueueOnMainThread(action);
		}

		#region from ViewModelBase

		/// <summary>
		/// Accepts only an instance property, with a getter, whose declaring type is assignable
		/// from target's type; anything else throws ArgumentException.
		/// </summary>
		public static string GetPropertyNameFromExpression<T>(this IDataAccessObject target, Expression<Func<T>> expression)
		{
			if (expression == null)
				throw new ArgumentNullException("expression");

			MemberExpression memberExpression = FindMemberExpression(expression);
			if (memberExpression == null)
				throw new ArgumentException(WrongExpressionMessage, "expression");

			PropertyInfo property = memberExpression.Member as PropertyInfo;
			if (property == null)
				throw new ArgumentException(WrongExpressionMessage, "expression");

			if (property.DeclaringType == null)
				throw new ArgumentException(WrongExpressionMessage, "expression");

			if (target != null && !property.DeclaringType.IsAssignableFrom(target.GetType()))
				throw new ArgumentException(WrongExpressionMessage, "expression");

			if (property.GetGetMethod(true).IsStatic)
				throw new ArgumentException(WrongExpressionMessage, "expression");

			return property.Name;
		}

		/// <summary>
		/// A unary body, such as a Convert that boxes a value-type property, is unwrapped to its
		/// operand, which must be a member access.
		/// </summary>
		private static MemberExpression FindMemberExpression<T>(Expression<Func<T>> expression)
		{
			if (expression.Body is UnaryExpression)
			{
				var unaryExpression = (UnaryExpression)expression.Body;

				var memberExpression = unaryExpression.Operand as MemberExpression;
				if (memberExpression == null)
				{
					throw new ArgumentException(WrongUnaryExpressionMessage, "expression");
				}

				return memberExpression;
			}

			return expression.Body as MemberExpression;
		}
		#endregion
	}

	/// <summary>
	/// Lock-guarded change tracker: C holds entities from MarkNew, U from MarkDirty and D from
	/// MarkDeleted, and each entity sits in at most one set.
	/// </summary>
	public class UnitOfWork : IUnitOfWork
	{
		WeakReference _Connection = new WeakReference(null);

		object lockObject = new object();
		public UnitOfWork()
		{
		}

		public ISQLiteConnection Connection
		{
			get
			{
				ISQLiteConnection target = _Connection.Target as ISQLiteConnection;
				return target;
			}
			set
			{
				lock (lockObject)
				{
					_Connection.Target = value;
				}
			}
		}

		bool Insert(IDataAccessObject dao)
		{
			ISQLiteConnection connection = Connection;
			return connection != null && connection.Insert(dao) > 0;
		}

		bool Update(IDataAccessObject dao)
		{
			ISQLiteConnection connection = Connection;
			return connection != null && connection.Update(dao) > 0;
		}

		bool Delete(IDataAccessObject dao)
		{
			ISQLiteConnection connection = Connection;
			return connection != null && connection.Delete(dao) > 0;
		}

		HashSet<IDataAccessObject> C = new HashSet<IDataAccessObject>();
		HashSet<IDataAccessObject> U = new HashSet<IDataAccessObject>();
		HashSet<IDataAccessObject> D = new HashSet<IDataAccessObject>();

		public void MarkNew(IDataAccessObject entity)
		{
			lock (lockObject)
			{
				// An entity already pending insert, update or delete cannot be marked new again.
				if (C.Contains(entity) || U.Contains(entity))
				{
					throw new InvalidOperationException( string.Format("attempt to create {0}, already exist", entity.ToString()));
				}

				bool r = D.Contains(entity);
				if (r)
				{
					throw new InvalidOperationException(string.Format("attempt to re-create {0}, already removed", entity.ToString()));
				}

				C.Add(entity);
			}
		}

		public void MarkDirty(IDataAccessObject entity)
		{
			lock (lockObject)
			{
				if (D.Contains(entity))
				{
					throw new InvalidOperationException(string.Format("attempt to update {0} after deleted", entity.ToString()));
				}

				// An entity pending insert stays in C only, since the insert writes its current
				// state; a repeat MarkDirty for an entity in U changes nothing.
				if (C.Contains(entity))
				{
					// merge in C
				}
				else if (!U.Contains(entity))
				{
					U.Add(entity);
				}
				else
				{
					// merge in U
				}
			}
		}

		public void MarkDeleted(IDataAccessObject entity)
		{
			lock (lockObject)
			{
				if (D.Contains(entity))
				{
					throw new InvalidOperationException(string.Format("attempt to delete {0} after deleted", entity.ToString()));
				}

				// An entity still pending insert is simply dropped and never written; an entity
				// pending update moves from U to D.
				if (C.Remove(entity))
				{
					// cancel delete
				}
				else if (U.Remove(entity))
				{
					D.Add(entity);
				}
				else
				{
					D.Add(entity);
				}
			}
		}

		/// <summary>
		/// Writes inserts, then updates, then deletes inside one transaction. The sets are cleared
		/// once the transaction completes.
		/// </summary>
		public void Commit()
		{
			lock (lockObject)
			{
				// The sets are cleared only after RunInTransaction returns; if it throws, all
				// pending entities stay in the sets, and the per-item bool results are not
				// checked.
				if (C.Count > 0 || U.Count > 0 || D.Count > 0)
				{
					Connection.RunInTransaction(() =>
					{
						foreach (var item in C)
						{
							Insert(item);
						}

						foreach (var item in U)
						{
							Update(item);
						}

						foreach (var item in D)
						{
							Delete(item);
						}
					});
					C.Clear();
					U.Clear();
					D.Clear();
				}
			}
		}
	}

}
