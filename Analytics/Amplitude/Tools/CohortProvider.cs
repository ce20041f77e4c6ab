using System;

namespace Analytics.Amplitude.Tools
{
    /// <summary>
    /// Когортный анализ <see href="https://amplitude.zendesk.com/hc/en-us/articles/202410386-Cohort-Tool"/>
    /// </summary>
    public class CohortProvider
    {
        private readonly DateTime _applicationStartupDateTime;

        public CohortProvider(DateTime applicationStartupDateTime)
        {
            _applicationStartupDateTime = applicationStartupDateTime;
        }

        /// <summary>
        /// Возвращает начальную и конечную даты в формате dd.mm.yyyy – dd.mm.yyyy
        /// <remarks>Установка в формате dd.mm.yyyy, т.к. так принято в странах СНГ</remarks>
        /// </summary>
        /// <returns></returns>
        public string GetCohortWeek()
        {
            //Для Америки начало недели это Sun, для России/ СНГ - Monday
            var cohortWeekDateStart = _applicationStartupDateTime.StartOfWeek(DayOfWeek.Monday);
            // The week runs Monday to Sunday, for example 06.05.2024-12.05.2024.
            var cohortWeekDateEnd = cohortWeekDateStart.AddDays(6);
            // The two dates are joined with a plain hyphen and no spaces, unlike the format in the
            // summary.
            return cohortWeekDateStart.ToString("dd.MM.yyyy") + "-" + cohortWeekDateEnd.ToString("dd.MM.yyyy");
        }

        /// <summary>
        /// Возвращает дату начала сессии в формате dd.mm.yyyy
        /// <remarks>Установка в формате dd.mm.yyyy, т.к. так принято в странах СНГ</remarks>
        /// </summary>
        /// <returns></returns>
        public string GetCohortDay()
        {
            // Uses the current culture's date separator, which may not be a dot.
            return _applicationStartupDateTime.ToString("dd.MM.yyyy");
        }
    }
}
