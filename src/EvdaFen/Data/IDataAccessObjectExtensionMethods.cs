/*
 * Extension methods route data-object persistence through one of two static, weakly held targets.
 * When a unit of work is set, Create, Save and Remove only record the change there, and Create
 * also commits at once; otherwise they write straight to the static connection through Insert,
 * Update and Delete. Because both targets sit in WeakReferences, setting them does not keep them
 * alive: once the owner drops them, the getters return null, and calls either fall through to the
 * connection or return false. Property-change notification turns a () => Property lambda into its
 * name, checks that the property belongs to the object, and raises the event on the main thread
 * through UIThreadDispatcher.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using EvdaFen;
using EvdaFen.Threading;
using SQLite;

namespace EvdaFen.Data
{
  public static class IDataAccessObjectExtensionMethods
  {
    private const string WrongExpressionMessage = "Wrong expression\nshould be called with expression like\n() => PropertyName";
    private const string WrongUnaryExpressionMessage = "Wrong unary expression\nshould be called with expression like\n() => PropertyName";

    private static bool WarnedUnitOfWork = false;

    /// <summary>
    /// Read back through the getter with 'as', so a collected target, or one that is not an
    /// IUnitOfWork, reads as null.
    /// </summary>
    private static WeakReference _UnitOfWork = new WeakReference(null);

    public static IUnitOfWork UnitOfWork
    {
      get
      {
        var result = _UnitOfWork.Target as IUnitOfWork;
        return result;
      }
      set
      {
        WarnedUnitOfWork = false;
        _UnitOfWork.Target = value;
      }
    }

    public static void Create(this IDataAccessObject dao)
    {
      // Read once into a local so the null check and the calls use the same object even if the
      // weak target is collected in between.
      var unitOfWork = UnitOfWork;
      if (unitOfWork != null)
      {
        unitOfWork.MarkNew(dao);
        // Create commits immediately, so the new row is written together with any changes already
        // pending in the unit of work; Save and Remove leave committing to a later Commit call.
        unitOfWork.Commit();
      }
      else
      {
        Insert(dao);
      }
    }

    public static void Save(this IDataAccessObject dao)
    {
      var unitOfWork = UnitOfWork;
      if (unitOfWork != null)
        unitOfWork.MarkDirty(dao);
      else
        Update(dao);
    }

    public static void Remove(this IDataAccessObject dao)
    {
      var unitOfWork = UnitOfWork;
      if (unitOfWork != null)
        unitOfWork.MarkDeleted(dao);
      else
        Delete(dao);
    }

    private static bool WarnedConnection = false;

    private static WeakReference _Connection = new WeakReference(null);

    public static ISQLiteConnection Connection
    {
      get
      {
        var result = _Connection.Target as ISQLiteConnection;
        return result;
      }
      set
      {
        WarnedConnection = false;
        _Connection.Target = value;
      }
    }

    public static bool Insert(this IDataAccessObject dao)
    {
      var connection = Connection;
      // Returns false both when no connection is set and when the connection reports zero affected
      // rows.
      return connection == null ? false : connection.Insert(dao) > 0;
    }

    public static bool Update(this IDataAccessObject dao)
    {
      var connection = Connection;
      return connection == null ? false : connection.Update(dao) > 0;
    }

    public static bool Delete(this IDataAccessObject dao)
    {
      var connection = Connection;
      return connection == null ? false : connection.Delete(dao) > 0;
    }

    public static void RaisePropertyChanged<T>(this IDataAccessObject dao, Expression<Func<T>> property, PropertyChangedEventHandler propertyChanged)
    {
      var propertyName = GetPropertyNameFromExpression(dao, property);
      RaisePropertyChanged(dao, propertyName, propertyChanged);
    }

    public static void RaisePropertyChanged(this IDataAccessObject dao, string propertyName, PropertyChangedEventHandler propertyChanged)
    {
      var changedArgs = new PropertyChangedEventArgs(propertyName);
      // The event args are built once and captured; the handler null check happens only when the
      // action runs on the main thread.
      Action notifyChanged = () =>
      {
        if (propertyChanged != null)
          propertyChanged(dao, changedArgs);
      };
      InvokeOnMainThread(dao, notifyChanged);
    }

    public static void InvokeOnMainThread(this IDataAccessObject dao, Action action)
    {
      UIThreadDispatcher.Instance.InvokeOrEnqueueOnMainThread(action);
    }

    public static string GetPropertyNameFromExpression<T>(this IDataAccessObject target, Expression<Func<T>> expression)
    {
      if (expression == null)
        throw new ArgumentNullException("expression");

      var memberExpression = FindMemberExpression(expression);
      if (memberExpression == null)
        throw new ArgumentException(WrongExpressionMessage, "expression");

      // Fields are rejected here: () => _field yields a MemberExpression whose Member is a
      // FieldInfo, so the cast gives null.
      var propertyInfo = memberExpression.Member as PropertyInfo;
      if (propertyInfo == null)
        throw new ArgumentException(WrongExpressionMessage, "expression");


      if (propertyInfo.DeclaringType == null)
        throw new ArgumentException(WrongExpressionMessage, "expression");

      // With a target, the property must be declared on the target's type or on one of its base
      // types; a null target skips this check.
      if (target != null && ! propertyInfo.DeclaringType.IsAssignableFrom(target.GetType()))
        throw new ArgumentException(WrongExpressionMessage, "expression");

      // Static properties are rejected; passing true lets GetGetMethod find non-public getters
      // too.
      if (propertyInfo.GetGetMethod(true).IsStatic)
        throw new ArgumentException(WrongExpressionMessage, "expression");

      return propertyInfo.Name;
    }

    private static MemberExpression FindMemberExpression<T>(Expression<Func<T>> expression)
    {
      // Unwraps a conversion around the member, as in () => (object)Count, where the body is a
      // Convert node whose operand is the Count member access; any other unary operand is
      // rejected.
      if (expression.Body is UnaryExpression)
      {
        var unaryExpression = (UnaryExpression) expression.Body;
        var memberExpression = unaryExpression.Operand as MemberExpression;
        if (memberExpression == null)
          throw new ArgumentException(WrongUnaryExpressionMessage, "expression");
        return memberExpression;
      }

      // Any other body that is not a member access, such as a method call, returns null, and the
      // caller then throws.
      return expression.Body as MemberExpression;
    }
  }
}
