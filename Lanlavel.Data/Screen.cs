/*
 * Base for menu-like screens drawn from a background sprite, which keep an ordered list of text
 * fields and move the selection among the selectable ones. NextSelectable finds the selected
 * field's index in the full list, then picks the nearest selectable field after it (down) or
 * before it (up). At either end of the list the selection stays where it is. Subclasses supply the
 * chosen option result and reload the field text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Lanlavel.Core;

namespace Lanlavel.Data
{
    public abstract class Screen : Object
    {
        protected List<TextField> TextFields; 


        protected Screen(Sprite backgroundSprite, Vector2 position) : base(backgroundSprite, position)
        {
            TextFields = new List<TextField>();
        }

        public abstract ScreenOptionResult GetScreenOptionResult();

        public abstract void ReloadText(ScreenTextManager screenText);

        public virtual List<TextField> GetTextInfo()
        {
            return TextFields ?? new List<TextField>();
        }


        public void NextSelectable(bool isDown)
        {

            var selectables = TextFields.Where(tf => tf.IsSelectable).ToList();
            if (selectables.Count == 0)
            { 
                return;
            }
            // A lone selectable field is only marked selected, and no other field is cleared.
            if (selectables.Count==1)
            {
                selectables[0].IsSelected = true;
                return;
            }
            
            TextField currentSelected = TextFields.Where(tf => tf.IsSelected).FirstOrDefault();
            int fieldIndex = GetFieldIndex(currentSelected);
            // When no field is selected yet, the first selectable one is selected instead of
            // moving.
            if (fieldIndex == -1)
            {
                selectables[0].IsSelected = true;
                return;
            }
            int nextIndex = GetNextFieldIndex(selectables, fieldIndex, isDown);
            if (nextIndex != -1)
            {
                // The old field is deselected and its scale reset only when a move actually
                // happens.
                TextFields[GetFieldIndex(currentSelected)].IsSelected = false;
                TextFields[GetFieldIndex(currentSelected)].Scale = Vector2.One;
                TextFields[nextIndex].IsSelected = true;
            }

        }

        private int GetFieldIndex(TextField thisField)
        {
            if (thisField == null)
            {
                return -1;
            }
            for (int i = 0; i < TextFields.Count; i++)
            {
                if (TextFields[i] == thisField)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Indices are positions in TextFields, not in selectableFields; with fields 0, 2 and 5
        /// selectable and 2 selected, down gives 5 and up gives 0.
        /// </summary>
        private int GetNextFieldIndex(IEnumerable<TextField> selectableFields, int fieldIndex, bool isDown)
        {
            if (isDown)
            {
                foreach (TextField selectableField in selectableFields.Where(selectableField => GetFieldIndex(selectableField) > fieldIndex))
                {
                    return GetFieldIndex(selectableField);
                }
            }
            else 
            {
                TextField previous = selectableFields.Where(selectableField => GetFieldIndex(selectableField) < fieldIndex).LastOrDefault();
                if (previous != null)
                {
                    return GetFieldIndex(previous);
                }
            }
            // -1 means no selectable field lies beyond the current one in that direction.
            return -1;
        }
    }
}
