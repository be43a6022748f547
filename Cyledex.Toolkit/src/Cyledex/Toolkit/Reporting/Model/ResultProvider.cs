/*
 * Computes a Result lazily on first access through the subclass's GenerateResult, then caches it
 * until InvalidateResult clears it.
 */
namespace Cyledex.Toolkit.Reporting.Model
{
	internal abstract class ResultProvider
	{
		public ResultProvider()
		{
			_result = null;
		}

		protected abstract Result GenerateResult();

		public Result Result
		{
			get
			{
				EnsureResult();
				return _result!;
			}
		}

		public bool HasGeneratedResult => _result != null;

		public void EnsureResult()
		{
			if (_result == null)
				_result = GenerateResult();
		}

		public void InvalidateResult()
		{
			_result = null;
		}

		private Result? _result;
	}
}
