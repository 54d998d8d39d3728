using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace GUI.Controls.Browser
{
	/// <summary>
	/// Интерфейс браузерного контрола
	/// </summary>
	public interface IBrowser
	{
		/// <summary>
		/// Браузерный контрол
		/// </summary>
		Control Control { get; }

		/// <summary>
		/// Действие, вызываемое при переходе по ссылкам в контроле
		/// </summary>
		Action<Uri> BeforeNavigationHandler { get; set; }

		/// <summary>
		/// Действие, вызываемое после перехода по ссылкам в контроле
		/// </summary>
		Action<bool, Uri> AfterNavigationHandler { get; set; }

		/// <summary>
		/// Действие, вызываемое при нажатии на кнопки клавиатуры
		/// </summary>
		Action<Int32> KeyboardHandler { get; set; }

		/// <summary>
		/// Загрузка страницы по переданной ссылке
		/// </summary>
		/// <param name="uri">Uri</param>
		void Load(Uri uri);

		/// <summary>
		/// Удаление cookie с указанным именем для указанного URL адреса 
		/// </summary>
		/// <param name="uri">URI</param>
		/// <param name="name">Наименование cookie</param>
		void DeleteCookies(Uri uri, string name);

		/// <summary>
		/// Запуск скрипта документа и получение результата его работы
		/// </summary>
		/// <param name="script">Скрипт в стандарте JScript</param>
		/// <param name="arguments">входные аргументы скрипта</param>
		/// <returns>Результат выполнения скрипта</returns>
		string InvokeScript(string script, params string[] arguments);

		/// <summary>
		/// Запуск скрипта документа и получение результата его работы асинхронно
		/// </summary>
		/// <param name="script">Скрипт в стандарте EcmaScript</param>
		/// <param name="arguments">входные аргументы скрипта</param>
		/// <returns>Результат выполнения скрипта</returns>
		Task<string> InvokeScriptAsync(string script, params string[] arguments);

		/// <summary>
		/// Инициализация компонента
		/// </summary>
		/// <param name="container">Контейнер, к которому прибавляется компонент</param>
		void Initialize(ContainerControl container);

		/// <summary>
		/// Деинициализация компонента
		/// </summary>
		void Deinitialize();
	}
}
