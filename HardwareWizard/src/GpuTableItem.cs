using CentralServer;
using Garvanex.Infrastructure.Bindings;

namespace Garvanex.Wizards.Wizards.HardwareWizard
{
    /// <summary>
    /// Представляет запись GPU в таблице для отображения состояния рендеринга и тестирования.
    /// </summary>
    public class GpuTableItem : CommandViewModel
    {
        /// <summary>
        /// Определяет, может ли GPU выполнять декодирование видео.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool CanDecode { get; set; }

        /// <summary>
        /// Определяет, может ли GPU выполнять декодирование видео стандарта H.265.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool CanDecodeH265 { get; set; }

        /// <summary>
        /// Определяет, может ли GPU выполнять кодирование видео в формате H.264.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool CanEncodeH264 { get; set; }

        /// <summary>
        /// Определяет, может ли GPU выполнять кодирование видео в формате H.265.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool CanEncodeH265 { get; set; }

        /// <summary>
        /// Определяет, может ли GPU выполнять кодирование видео в формате AV1.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool CanEncodeAv1 { get; set; }

        /// <summary>
        /// Определяет, может ли GPU выполнять рендеринг видео.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool CanRender { get; set; }

        /// <summary>
        /// Определяет, может ли GPU выполнять тестирование.
        /// В настоящее время всегда возвращает true.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool CanTest => true;

        /// <summary>
        /// Уникальный идентификатор GPU.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Определяет, выполняется ли в данный момент декодирование видео на этом GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsDecoding => IsDecodingRequested && CanDecode;

        /// <summary>
        /// Определяет, выполняется ли в данный момент декодирование видео H.265 на этом GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsDecodingH265 => IsDecoding && IsDecodingH265Requested && CanDecodeH265;

        /// <summary>
        /// Определяет, выполняется ли в данный момент кодирование видео H.264 на этом GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsEncodingH264 => IsEncodingH264Requested && CanEncodeH264;

        /// <summary>
        /// Определяет, выполняется ли в данный момент кодирование видео H.265 на этом GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsEncodingH265 => IsEncodingH265Requested && CanEncodeH265;

        /// <summary>
        /// Определяет, выполняется ли в данный момент кодирование видео AV1 на этом GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsEncodingAv1 => IsEncodingAv1Requested && CanEncodeAv1;

        /// <summary>
        /// Определяет, был ли запрошен запуск декодирования видео на этом GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsDecodingRequested { get; set; }

        /// <summary>
        /// Определяет, был ли запрошен запуск декодирования видео H.265 на этом GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsDecodingH265Requested { get; set; }

        /// <summary>
        /// Определяет, был ли запрошен запуск кодирования видео H.264 на этом GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsEncodingH264Requested { get; set; }

        /// <summary>
        /// Определяет, был ли запрошен запуск кодирования видео H.265 на этом GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsEncodingH265Requested { get; set; }

        /// <summary>
        /// Определяет, был ли запрошен запуск кодирования видео AV1 на этом GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsEncodingAv1Requested { get; set; }

        /// <summary>
        /// Указывает, является ли это устройство активным для рендеринга.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsRenderingDevice { get; set; }

        /// <summary>
        /// Определяет, выполняется ли в данный момент тестирование на этом GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsTesting => IsForceTesting || IsTestRequested;

        /// <summary>
        /// Указывает, что тестирование выполняется принудительно для текущего устройства рендеринга.
        /// </summary>
        public bool IsForceTesting => IsRenderingDevice && !CanRender;

        /// <summary>
        /// Указывает, был ли запрошен запуск тестирования для этого GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsTestRequested { get; set; }

        /// <summary>
        /// Отображаемое имя GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public string Name { get; set; }

        /// <summary>
        /// Текущее состояние GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public GpuStatus Status { get; set; }

        /// <summary>
        /// Текстовое описание текущего состояния GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public string StatusText { get; set; }

        /// <summary>
        /// Текущий прогресс тестирования GPU в процентах (0-100).
        /// </summary>
        [NotifyPropertyChanged(false)]
        public int TestProgress { get; set; }

        /// <summary>
        /// Текущее состояние тестирования GPU.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public GpuStatus TestStatus { get; set; }

        /// <summary>
        /// Указывает, добавлен ли этот GPU в список устройств видеоадаптера в конфигурации сервера.
        /// </summary>
        [NotifyPropertyChanged(false)]
        public bool IsNew { get; set; }

        /// <summary>
        /// Набор кодеков, поддерживаемых данным GPU.
        /// </summary>
        public ImageCodec[] SupportedCodecs { get; set; }
    }
}
