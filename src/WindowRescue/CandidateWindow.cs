/*
 * Snapshot of one window found off the primary display, awaiting relocation.
 */
namespace WindowRescue;
internal sealed record CandidateWindow(nint Handle, string Title, string ProcessName, RECT Rect, bool Maximized);
