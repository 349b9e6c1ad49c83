// Stand-in for the DevExpress XtraEditors repository items the grids use as cell editors: a picture
// cell, and a button cell whose click the grid reports.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines { Glyph }

    public enum TextEditStyles { Standard }

    public enum BorderStyles { NoBorder }

    public class EditorButton
    {
        public object Tag { get; set; }

        public ButtonPredefines Kind { get; set; }

        public Image Image { get; set; }
    }

    public class ButtonPressedEventArgs : EventArgs
    {
        public ButtonPressedEventArgs(EditorButton button)
        {
            Button = button;
        }

        public EditorButton Button { get; }
    }

    public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public class DXErrorProvider : Component
    {
    }
}

namespace DevExpress.XtraEditors
{
    /// <summary>
    /// The editor a button cell reports as sender of a button click.
    /// </summary>
    public class ButtonEdit : Control
    {
    }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public Image InitialImage { get; set; }
    }

    public class RepositoryItemButtonEdit : RepositoryItem
    {
        public RepositoryItemButtonEdit()
        {
            Buttons = new List<EditorButton> { new EditorButton() };
        }

        public TextEditStyles TextEditStyle { get; set; }

        public List<EditorButton> Buttons { get; }

        public event ButtonPressedEventHandler ButtonClick;

        internal void RaiseButtonClick()
        {
            // The sender is always a new ButtonEdit and the button always the first in Buttons,
            // whereas DevExpress passes the active editor and the button actually pressed.
            ButtonClick?.Invoke(new ButtonEdit(), new ButtonPressedEventArgs(Buttons[0]));
        }
    }

    public class RepositoryItemCollection : List<RepositoryItem>
    {
    }
}
