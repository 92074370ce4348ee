namespace MellaRio.Core.Spreadsheet.Collections
{
	/// <summary>
	/// Интерфейс, описывающий запись ячейки с формулой.
	/// </summary>
	internal interface DataCompressor
	{
		/// <summary>
		/// Проверяет ссылки формулы на листы и имена.
		/// </summary>
		bool CheckTokens();

		/// <summary>
		/// Проверяет ссылки формулы на диапазоны.
		/// </summary>
		bool CheckRanges();

		/// <summary>
		/// Возвращает значения записей ячеек массива, если формула является
		/// формулой массива.
		/// </summary>
		System.Collections.ArrayList GetOperands();

		/// <summary>
		/// Возвращает формулу в виде массива токенов.
		/// </summary>
		byte[] GetData();

		/// <summary>
		/// Проверяет, ссылается ли формула на диапазон.
		/// </summary>
		bool IsRange();

		/// <summary>
		/// Обновляет тип результата формулы.
		/// </summary>
		void Refresh();
	}
}
