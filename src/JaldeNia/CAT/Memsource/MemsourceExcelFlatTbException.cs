/*
 * An exception that carries a MemsourceExcelFlatTbErrorCode, exposed through Code, alongside its
 * message and an optional inner exception.
 */
using System;

namespace JaldeNia.CAT.Memsource
{
  public class MemsourceExcelFlatTbException : Exception
  {
    private MemsourceExcelFlatTbErrorCode _errorCode;

    /// <summary>
    /// Leaves the code at the enum's default value, since none is given.
    /// </summary>
    public MemsourceExcelFlatTbException() : base() { }
    public MemsourceExcelFlatTbException(string message, MemsourceExcelFlatTbErrorCode errorCode) : base(message)
    {
      _errorCode = errorCode;
    }
    public MemsourceExcelFlatTbException(string message, Exception inner, MemsourceExcelFlatTbErrorCode errorCode) : base(message, inner)
    {
      _errorCode = errorCode;
    }

    public MemsourceExcelFlatTbErrorCode Code => _errorCode;
  }
}
