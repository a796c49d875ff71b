/*
 * An exception that carries a MemoqCsvFlatTbErrorCode beside its message and optional inner
 * exception, readable through Code.
 */
using System;

namespace JaldeNia.CAT.MemoQ
{
    public class MemoqCsvFlatTbException : Exception
    {
        private MemoqCsvFlatTbErrorCode _errorCode;

        /// <summary>
        /// The error code is left at the enum's default value (zero) here.
        /// </summary>
        public MemoqCsvFlatTbException()
        {
        }

        public MemoqCsvFlatTbException(string message, MemoqCsvFlatTbErrorCode errorCode) : base(message)
        {
            _errorCode = errorCode;
        }

        public MemoqCsvFlatTbException(string message, Exception inner, MemoqCsvFlatTbErrorCode errorCode) : base(message, inner)
        {
            _errorCode = errorCode;
        }

        public MemoqCsvFlatTbErrorCode Code => _errorCode;
    }
}
