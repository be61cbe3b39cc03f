using System;
using System.Collections;
using System.Collections.Generic;

namespace IxleRen.Common.Utils
{
  /// <summary>
  /// A class which can convert one enumeration to another and act as an enumerator for 
  /// the type brought back by the clientEnumerable/clientEnumerator
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class EnumerationHost<T> : IEnumerator<T>
  {
    #region Protected Members
    
    /// <summary>
    /// Protected so a derived host that overrides MoveNext can reach the wrapped enumerator.
    /// </summary>
    protected IEnumerator<T> fHostedEnumerator;
    
    #endregion

    #region Protected Constructor

    /// <summary>
    /// Creates a new EnumerationHost. Protected constructor to make sure everyone
    /// uses the static Create method to be safe.
    /// </summary>
    protected EnumerationHost()
    {
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Gets the enumeration host.
    /// </summary>
    /// <param name="clientEnumerable">The client enumerable.</param>
    public static EnumerationHost<T> GetEnumerationHost(IEnumerable<T> clientEnumerable)
    {
      if (clientEnumerable == null)
      {
        throw new ArgumentNullException("clientEnumerable");
      }

      // GetEnumerator is called once here, so the host walks a single pass over the source.
      return GetEnumerationHost(clientEnumerable.GetEnumerator());
    }

    /// <summary>
    /// Creates the EnumerationHost and inserts a client enumerator into it.
    /// </summary>
    /// <param name="clientEnumerator"></param>
    public static EnumerationHost<T> GetEnumerationHost(IEnumerator<T> clientEnumerator)
    {
      if (clientEnumerator == null)
      {
        throw new ArgumentNullException("clientEnumerator");
      }

      // The constructor takes no arguments, so the wrapped enumerator is set through the
      // initializer.
      return new EnumerationHost<T>
        {
          fHostedEnumerator = clientEnumerator
        };
    }
    #endregion

    #region Interface IEnumerator

    /// <summary>
    /// Return proper enumerator to enumerate the enumeration passed in
    /// by the client.
    /// </summary>
    /// <returns>An IEnumerator for this IEnumerable</returns>
    public IEnumerator GetEnumerator()
    {
      // Returning this makes foreach work by pattern, but every loop shares one position: a second
      // foreach continues where the first stopped.
      return this;
    }

    /// <summary>
    /// The current client object that we are bringing back of type T. 
    /// </summary>
    public T Current
    {
      get { return fHostedEnumerator.Current; }
    }

    /// <summary>
    /// Moves to the next element in the client's enumeration.
    /// <b>Note:</b> Be sure to override this and call it and return the result.
    /// This logic will allow the next item in the client's enumeration to be
    /// returned when you call the clientEnumerator's Current method.
    /// </summary>
    /// <returns>Boolean - true if more elements to be found.</returns>
    public virtual bool MoveNext()
    {
      return fHostedEnumerator.MoveNext();
    }

    /// <summary>
    /// reset the enumerator
    /// </summary>
    public void Reset()
    {
      // Reset is forwarded as is. Iterator-based enumerators throw NotSupportedException here.
      fHostedEnumerator.Reset();
    }
    /// <summary>
    /// current object
    /// </summary>
    object IEnumerator.Current
    {
      get { return ((IEnumerator) fHostedEnumerator).Current; }
    }

    #region Implementation of IDisposable

    /// <summary>
    /// dispose the hosted enumerator
    /// </summary>
    public void Dispose()
    {
      // The host owns the wrapped enumerator, so disposing the host disposes the client's
      // enumerator.
      fHostedEnumerator.Dispose();
    }

    #endregion
    #endregion
  }
}
