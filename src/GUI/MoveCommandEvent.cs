/*
 * Signature for a move command that carries two integers, cx and cy.
 */
namespace GUI
{
    using System.Windows.Forms;

    public delegate void MoveCommandEvent(int cx, int cy);
}
