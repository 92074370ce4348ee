/*
 * Holds a link's text, its index and a screen rectangle that starts out empty.
 */
using System;
using System.Drawing;

class EditLinkTable
{
    public string Text;
    public int Index;
    public Rectangle Bounds = new Rectangle();
}
