/*
 * Credits screen that shows two animated animals and one selectable Back entry. Update pulses the
 * selected entry's scale and advances both animals before the base update. GetDrawInfo appends the
 * animals after the base output, and GetScreenOptionResult reports Back while that entry is
 * selected.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Lanlavel.Core;
using Lanlavel.Data;
using Lanlavel.DataSpecialized.Units;

#endregion

namespace Lanlavel.DataSpecialized.Screens
{
    public class CreditsScreen : Screen
    {
        private readonly Animal foxAnimal;
        private readonly Animal bearAnimal;

        public CreditsScreen(Sprite backgroundSprite, Vector2 position, ScreenTextManager screenText, Sprite fox, Sprite bear)
            : base(backgroundSprite, position)
        {
            // Both animals get zero velocity, so they stay at fixed positions while their
            // animation runs at interval 25.
            this.bearAnimal = new Animal(bear, new Vector2(110, 200), Vector2.Zero, 25);
            this.foxAnimal = new Animal(fox, new Vector2(230, 214), Vector2.Zero, 25);
            
            TextFields = new List<TextField>()
                {
                    new TextField(FontType.ForteMedium, screenText.GetText(LanguageKey.Back), new Vector2(150, 650),Color.White, true),
                };
            // The only entry is preselected, so GetScreenOptionResult returns Back unless
            // something deselects it.
            TextFields[0].IsSelected = true;
        }

        public override void Update(GameTime gameTime)
        {
            foreach (TextField textField in TextFields.Where(t => t.IsSelected))
            {
                // The scale follows 1 + 0.075·sin(2π·t/2000), with a 2000 ms period ranging from
                // 0.925 to 1.075; at t = 500 ms it reaches 1.075.
                float value = ((float)Math.Sin(gameTime.TotalGameTime.TotalMilliseconds / 2000 * 2 * Math.PI) * 0.075f) + 1;
                textField.Scale = new Vector2(value, value);
            }
            this.bearAnimal.Update(gameTime);
            this.foxAnimal.Update(gameTime);
            base.Update(gameTime);
        }

        public override List<DrawInfo> GetDrawInfo()
        {
            List<DrawInfo> drawInfo = base.GetDrawInfo();
            // The animals go after the base output, with the fox listed before the bear.
            drawInfo.AddRange(this.foxAnimal.GetDrawInfo());
            drawInfo.AddRange(this.bearAnimal.GetDrawInfo());
            return drawInfo;
        }

        public override ScreenOptionResult GetScreenOptionResult()
        {
            if (this.TextFields[0].IsSelected)
                return ScreenOptionResult.Back;
            return ScreenOptionResult.None;
        }


        public override void ReloadText(ScreenTextManager screenText)
        {
            // Rebuilds the entry from screenText with the same layout and reselects it, so any
            // earlier selection state is discarded.
            TextFields.Clear();
            TextFields = new List<TextField>()
                {
                    new TextField(FontType.ForteMedium, screenText.GetText(LanguageKey.Back), new Vector2(150, 650),Color.White, true),
                };
            TextFields[0].IsSelected = true;
            
        }
    }
}
