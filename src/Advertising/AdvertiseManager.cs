using Advertising.Controllers;
using Advertising.Interfaces;

namespace Advertising
{
    /// <summary>
    /// Менеджер рекламы.
    /// </summary>
    public class AdvertiseManager
    {

        /// <summary>
        /// Контроллер обработчик рекламы.
        /// Реализация этого типа предоставляент доступ к показу рекламы, которую получается при вызове инициализации менеджера.
        /// </summary>
        public readonly IAdvertiseController Controller;

        /// <summary>
        /// Конструктор AdvertiseManager.
        /// </summary>
        /// <param name="autopreload">Флаг состояния autopreload, по умолчанию 0.</param>
        /// <see cref="IAdvertiseController"/>
        public AdvertiseManager(int autopreload = 0, string key = "")
        {
            // The key argument is ignored; the controller receives only the autopreload flags.
            Controller = new AdSDKController(autopreload);
        }
    }
}
