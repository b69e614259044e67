/*
 * Declares enums for a two-value state and the video formats for conversion.
 */
using System.Windows.Forms;


namespace WinViCo
{
  enum SDL_STATE { IDLE, FFMPEG }

  enum VIDEO_CONV_TARGET { MPEG2, AVI, FLV, WMV, ASF, MOV, MPEG1 }
  enum VIDEO_CONV { MPEG, AVI, FLV, WMV, ASF, MOV }
}
