namespace DownloaderCommon
{
    /// <summary>
    /// Распространённые ошибки.
    /// </summary>
    public enum ErrorMessageCategory
    {
        /// <summary>
        /// Неизвестная ошибка.
        /// </summary>
        [LocalizableDescription("TaskErrorUnknown")]
        Unknown,

        /// <summary>
        /// Неверный прокси.
        /// </summary>
        [LocalizableDescription("TaskErrorWrongProxyProblem")]
        WrongProxy,

        /// <summary>
        /// Проблема с интернетом.
        /// </summary>
        [LocalizableDescription("TaskErrorConnectionProblem")]
        ConnectionProblems,

        /// <summary>
        /// Проблема с извлечением аудио.
        /// </summary>
        [LocalizableDescription("TaskErrorExtractProblem")]
        CannotExtractAudio,

        /// <summary>
        /// Ошибка во время конвертации.
        /// </summary>
        [LocalizableDescription("TaskErrorConverterProblem")]
        ConversionFailed,

        /// <summary>
        /// Проблема с созданием директории.
        /// </summary>
        [LocalizableDescription("TaskErrorDirectoryProblem")]
        CannotCreateDirectory,

        /// <summary>
        /// Проблема с сохранением файла.
        /// </summary>
        [LocalizableDescription("TaskErrorSaveFileProblem")]
        CannotSave,

        /// <summary>
        /// Ошибка, если видео не найденов данном источнике
        /// </summary>
        [LocalizableDescription("TaskErrorVideoNotFound")]
        NoVideoFound,

        /// <summary>
        /// Ошибка, если недостаточно свободного места для скачивания.
        /// </summary>
        [LocalizableDescription("TaskErrorNotEnoughFreeSpace")]
        NotEnoughFreeSpaceError,

        /// <summary>
        /// Ошибка детектирования.
        /// </summary>
        [LocalizableDescription("TaskErrorDetectProblem")]
        DetectError,

        /// <summary>
        /// Ошибка недоступности ссылки=закрытое видео.
        /// </summary>
        [LocalizableDescription("TaskErrorDetectProblemPrivateVideo")]
        DetectErrorPrivateVideo,

        InitializationError,
    }
}
