/*
 * One enumerated display: handle, work area, full bounds, primary flag.
 */
namespace WindowRescue;
internal sealed record MonitorInfoResult(nint Handle, RECT Work, RECT Full, bool IsPrimary);
