/*
 * Inherits every drawing behaviour of ToolStripProfessionalRenderer unchanged; it overrides
 * nothing.
 */
using System.Windows.Forms;

public sealed class CustomToolStripRenderer : ToolStripProfessionalRenderer
{
}
