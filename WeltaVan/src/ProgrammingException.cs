/*
 * Exception types derived from ApplicationException, a None type whose only constructor is private
 * and throws so no instance can exist, and Ref<T>, a mutable holder used in place of out or ref
 * arguments.
 */
using System;

namespace WeltaVan
{
	public class None
	{
		private None()
		{
			throw new LudemeException("Cannot instantiate a None");
		}
	}

	public class ProgrammingException : ApplicationException
	{
		public ProgrammingException(string message)
			: base(message)
		{
		}
	}
	public class LibraryInternalException : ProgrammingException
	{
		public LibraryInternalException(string message)
			: base(message)
		{
		}
	}
	public class LibraryUsageException : ProgrammingException
	{
		public LibraryUsageException(string message)
			: base(message)
		{
		}
	}
	public class UnknownValueException : ProgrammingException
	{
		/// <summary>
		/// The message puts valueName at {0} and value at {1}.
		/// </summary>
		public UnknownValueException(string valueName, object value)
			: base("The value for {0} of {1} is not known".FormatX(valueName, value))
		{
		}
		public UnknownValueException(string message)
			: base(message)
		{
		}
	}

	// replacement for out/ref argument
	public class Ref<T>
	{
		public T Value;
	}
}
