/*
 * An animation that only plays one sound file through SoundsProvider. The file is named by an XML
 * Sound attribute or passed in directly.
 */
using System;
using System.Xml.Linq;
using Lordator.XNAEngine.Sounds;

namespace Lordator.XNAEngine.Animations
{
    public class SoundAnimation:AnimationBase
    {
        string _fileSound;
        public SoundAnimation(XElement xmldata)
        {
            _fileSound = xmldata.Attribute("Sound").Value;
            // The comparison ignores case, so True or TRUE also enables play on click.
            PlayOnClick = xmldata.Attribute("PlayOnClick").Value.ToLower()== "true" ;
        }

        public SoundAnimation(string soundfile)
        {
            _fileSound = soundfile;
            PlayOnClick = false;
        }

        public string SoundFile
        {
            get { return _fileSound; }
        }

        public override void Update(RenderContext renderContext)
        {
           
        }

        /// <summary>
        /// Does not call the base method, so IsPlaying stays false and every call hands the file to
        /// PlaySound again.
        /// </summary>
        public override void PlayAnimation()
        {
            SoundsProvider.PlaySound(_fileSound);
        }
    }
}
