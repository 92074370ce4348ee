/*
 * Error codes numbered 0 to 27 in declaration order, running from ErrorNone first to ErrorUnknown
 * last.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Windows.Forms;
using Spire.License;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Security;

internal enum ErrorCode2
{
    /// <summary>
    /// ErrorNone is 0, so an unset ErrorCode2 field reads as ErrorNone.
    /// </summary>
    ErrorNone,

    ErrorTimeout,

    ErrorNotFound,

    ErrorDenied,

    ErrorInvalidInput,

    ErrorConflict,

    ErrorUnavailable,

    ErrorInternal,

    ErrorQuotaExceeded,

    ErrorCanceled,

    ErrorUnsupported,

    ErrorDataCorrupt,

    ErrorAuthFailed,

    ErrorReadOnly,

    ErrorOverflow,

    ErrorDependencyFailed,

    ErrorVersionMismatch,

    ErrorChecksumFailed,

    ErrorIoFailed,

    ErrorInvalidFormat,

    ErrorBadRequest,

    ErrorRateLimited,

    ErrorLocked,

    ErrorPrecondition,

    ErrorPayloadTooLarge,

    ErrorGone,

    ErrorTooEarly,

    /// <summary>
    /// ErrorUnknown has the value 27; inserting a member anywhere above it renumbers every later
    /// value.
    /// </summary>
    ErrorUnknown
}
