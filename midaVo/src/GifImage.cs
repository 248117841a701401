/*
 * An Image control that decodes an embedded GIF once, shows frame 0, and after StartAnimate loops
 * the frames by animating FrameIndex. FrameIndex's change callback swaps in the matching decoded
 * frame.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace midaVo
{
    /// <summary>
    /// 逐帧播放程序内 gif 资源的图片控件
    /// </summary>
    public class GifImage : Image
    {
        private readonly GifBitmapDecoder decoder;

        public static readonly DependencyProperty FrameIndexProperty = DependencyProperty.Register("FrameIndex", typeof(int), typeof(GifImage),
            new PropertyMetadata(0, (d, e) => ((GifImage)d).Source = ((GifImage)d).decoder.Frames[(int)e.NewValue]));

        public GifImage(string path)
        {
            decoder = new GifBitmapDecoder(new Uri("pack://application:,,,/" + path), BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
            Source = decoder.Frames[0];
        }

        public void StartAnimate()
        {
            // Gives every frame 100 ms, ignoring the delays stored in the file. For 8 frames, the
            // index runs from 0 to 7 over 800 ms and then repeats forever.
            var animation = new Int32Animation(0, decoder.Frames.Count - 1, new Duration(TimeSpan.FromMilliseconds(100 * decoder.Frames.Count)));
            animation.RepeatBehavior = RepeatBehavior.Forever;
            BeginAnimation(FrameIndexProperty, animation);
        }
    }
}
