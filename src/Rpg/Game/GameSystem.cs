/*
 * Holds the settings and lasting player data that a SavedGame carries: names, high scores, totals,
 * award flags and audio state, plus helpers the scenes call. Update must run once per frame, since
 * it counts down the timer and rotates a 60-entry cosine table that SinusText samples to make
 * letter sizes wave. The audio methods record what is playing, so a song or background loop can be
 * memorized and later restored. Tag wraps the shared tag list, and PowerIconRectangle maps each
 * power-up to its 32 by 32 cell in a sheet.
 */
using Galmelio.Run;
using Microsoft.Xna.Framework;
using System;
using System.Collections.Generic;

namespace Galmelio.Play.Rpg.Game
{
  /// <summary>
  /// One high-score entry; Time is kept as text, starting as "00:00" for empty slots.
  /// </summary>
  public struct Score
  {
    public string Name;
    public int Points;
    public int Level;
    public string Time;

    public Score(string n, int p, int l, string t)
    {
      Name = n;
      Points = p;
      Level = l;
      Time = t;
    }
  }

  public class GameSystem
  {
    public float SafeArea = 0.888f;
    public bool IsTrashModeOn = true;
    public string MusicName = "Main Theme";
    public string Player1Name = "Hop";
    public string Player2Name = "Pop";
    public bool[] Awards = new bool[25];
    public Score[] TopScores = new Score[20];
    public int TotalPoints;
    public int TotalPlayTime;
    public int Difficulty;
    public bool IsTimerWorking;
    public bool IsSaveDisabled;
    public bool IsMenuDisabled;
    public int MessageFrame;
    public int SaveCount;
    public string[] ShoutPlayer1 = new string[7]
    {
      "Get Away",
      "Damn You",
      "You're Dead",
      "Kill",
      "You Stink",
      "You fool",
      "Revenge"
    };
    public string[] ShoutPlayer2 = new string[7]
    {
      "Get Away",
      "Damn You",
      "You're Dead",
      "Kill",
      "You Stink",
      "You fool",
      "Revenge"
    };
    public bool IsMusicOn = true;
    public bool IsTutorialOn = true;
    public int MessagePosition = 2;
    public AudioFile PlayingSong;
    private AudioFile lastSong;
    public AudioFile PlayingBackground;
    private AudioFile lastBackground;
    /// <summary>
    /// One cosine period sampled at 60 steps; Update rotates it, so the value at index 0 moves one
    /// step each frame.
    /// </summary>
    private List<double> cosinus = new List<double>();
    private string localWindowSkinName = "";

    public string WindowskinName
    {
      get
      {
        // An empty local name falls back to the shared default, so assigning "" restores that
        // default.
        if (this.localWindowSkinName == "")
          return Data.System.WindowskinName;

        return this.localWindowSkinName;
      }
      set
      {
        this.localWindowSkinName = value;
      }
    }

    public GameSystem()
    {
      // Empty slots have no name, zero points and level, and time "00:00".
      for (int index = 0; index < this.TopScores.Length; ++index)
        this.TopScores[index] = new Score(string.Empty, 0, 0, "00:00");

      for (int index = 0; index < 60; ++index)
        this.cosinus.Add(Math.Cos(index * MathHelper.TwoPi / 60f));
    }

    public void UpdateData()
    {
            this.TotalPoints = this.TotalPoints 
                + InGame.Player1.Points 
                + InGame.Player2.Points;

      // Whole units of 60 are added and the remainder is dropped, so a PlayTime of 150 adds 2.
      // Player 2 points are added in every mode.
      this.TotalPlayTime += InGame.Temp.PlayTime / 60;
    }

    /// <summary>
    /// Draws text one character per cell, cycling red, yellow, blue and green, with each
    /// character's size following the rotating cosine table.
    /// </summary>
    public void SinusText(string text, Bitmap bit, Rectangle rect, int fontSize, int amplitude)
    {
      for (int index = 0; index < text.Length; ++index)
      {
        switch (index % 4)
        {
          case 0:
            bit.Font.Color = Color.Red;
            break;
          case 1:
            bit.Font.Color = Color.Yellow;
            break;
          case 2:
            bit.Font.Color = Color.Blue;
            break;
          case 3:
            bit.Font.Color = Color.Green;
            break;
        }
        // The table index spreads the characters over one full period: for 4 characters it reads
        // entries 0, 15, 30 and 45. With fontSize 20 and amplitude 4 the size ranges from 16 to
        // 24. Empty text never enters the loop, so the division is never reached.
        bit.Font.Size = (int) (fontSize + amplitude * this.cosinus[index * this.cosinus.Count / text.Length]);
        // Each cell is fontSize + amplitude square, the largest size the wave reaches, and the
        // cells sit side by side from rect.X.
        bit.DrawText(new Rectangle(rect.X + index * (fontSize + amplitude), rect.Y, fontSize + amplitude, fontSize + amplitude), text[index].ToString(), 1, true);
      }
    }

    /// <summary>
    /// Same wave as above, but with one colour for every character.
    /// </summary>
    public void SinusText(
      string text, Bitmap bit, Rectangle rect, int fontSize, int amplitude, Color color)
    {
      for (int index = 0; index < text.Length; ++index)
      {
        bit.Font.Color = color;
        bit.Font.Size = (int) (fontSize + amplitude * this.cosinus[index * this.cosinus.Count / text.Length]);
        bit.DrawText(new Rectangle(rect.X + index * (fontSize + amplitude), rect.Y, fontSize + amplitude, fontSize + amplitude), text[index].ToString(), 1, true);
      }
    }

    public Rectangle PowerIconRectangle(Surprise surprise)
    {
            // Icons sit in a sheet four 32-pixel columns wide. The four colour power-ups use row y
            // 96, or row y 160 when IsTrashModeOn, and any other value returns Rectangle.Empty.
            switch (surprise)
            {
                case Surprise.Bomb:
                    return new Rectangle(0, 0, 32, 32);
                case Surprise.Mummy:
                    return new Rectangle(32, 0, 32, 32);
                case Surprise.Fireball:
                    return new Rectangle(64, 0, 32, 32);
                case Surprise.Ice:
                    return new Rectangle(96, 0, 32, 32);
                case Surprise.Lightning:
                    return new Rectangle(0, 32, 32, 32);
                case Surprise.NewLine:
                    return new Rectangle(32, 32, 32, 32);
                case Surprise.Pause:
                    return new Rectangle(64, 32, 32, 32);
                case Surprise.Dizzy:
                    return new Rectangle(96, 32, 32, 32);
                case Surprise.Speed:
                    return new Rectangle(0, 64, 32, 32);
                case Surprise.Star:
                    return new Rectangle(32, 64, 32, 32);
                case Surprise.Swap:
                    return new Rectangle(64, 64, 32, 32);
                case Surprise.Multiplicator:
                    return new Rectangle(96, 64, 32, 32);
                case Surprise.Red:
                    if (!InGame.System.IsTrashModeOn)
                        return new Rectangle(0, 96, 32, 32);
                    else return new Rectangle(0, 160, 32, 32);
                case Surprise.Green:
                    if (!InGame.System.IsTrashModeOn)
                        return new Rectangle(32, 96, 32, 32);
                    else return new Rectangle(32, 160, 32, 32);
                case Surprise.Blue:
                    if (!InGame.System.IsTrashModeOn)
                        return new Rectangle(64, 96, 32, 32);
                    else return new Rectangle(64, 160, 32, 32);
                case Surprise.Yellow:
                    if (!InGame.System.IsTrashModeOn)
                        return new Rectangle(96, 96, 32, 32);
                    else return new Rectangle(96, 160, 32, 32);
                case Surprise.AirStrike:
                    return new Rectangle(0, 128, 32, 32);
                case Surprise.Bullet:
                    return new Rectangle(32, 128, 32, 32);
                default:
                    return Rectangle.Empty; 
            }
    }

    public void Update()
    {
      // The timer drops by one per call and holds at zero.
      if (this.IsTimerWorking && InGame.Temp.Timer > 0)
        --InGame.Temp.Timer;
      double first = this.cosinus[0];
      // Moving the first entry to the end shifts the wave one step, so it repeats every 60 calls.
      this.cosinus.RemoveAt(0);
      this.cosinus.Add(first);
    }

    public void Tag(
      GameCharacter ch, string text, string icon, int duration, bool isFading, bool isPutDown)
    {
      // Underscores in the text become spaces before the tag is queued.
      InGame.Tags.TagList.Add(new Custom.Tag(ch, this.Replace(text, '_', ' '), icon, duration, isFading, isPutDown));
    }

    public string Replace(string text, char from, char to)
    {
      string str = string.Empty;
      for (int index = 0; index < text.Length; ++index)
      {
        if (text[index] == from)
          str += to.ToString();
        else
          str += text[index].ToString();
      }
      return str;
    }

    public void Tag(
      GameCharacter ch, string text, string icon, int duration, bool isFading, bool isPutDown, Color color, byte position, int size)
    {
      InGame.Tags.TagList.Add(new Custom.Tag(ch, this.Replace(text, '_', ' '), icon, duration, isFading, isPutDown, color, position, size));
    }

    public void PlaySong(AudioFile MusicLoop)
    {
      // With music off nothing changes, not even PlayingSong, so a later MemorizeSong records the
      // song from before.
      if (!this.IsMusicOn)
        return;

      this.PlayingSong = MusicLoop;
      // Null stops the song; an empty name is recorded as playing, but nothing is started.
      if (MusicLoop != null)
      {
        if (MusicLoop.Name == "")
          return;
        
                Audio.SongPlay(MusicLoop);
      }
      else
        Audio.SongStop();
    }

    public void StopSong()
    {
      Audio.SongStop();
    }

    public void FadeSong(int second)
    {
      // Clearing PlayingSong means a later MemorizeSong records no song; seconds are converted to
      // milliseconds.
      this.PlayingSong = null;
      Audio.SongFadeOut(second * 1000);
    }

    public void MemorizeSong()
    {
      this.lastSong = this.PlayingSong;
    }

    public void RestoreSong()
    {
      // Goes through PlaySong, so it does nothing while music is off and stops the song if nothing
      // was memorized.
      this.PlaySong(this.lastSong);
    }

    public void SoundLoopPlay(AudioFile soundLoop)
    {
      // Unlike songs, background loops are not gated on IsMusicOn.
      this.PlayingBackground = soundLoop;
      if (soundLoop != null)
      {
        if (soundLoop.Name == "")
          return;
        Audio.BackgroundSoundPlay(soundLoop);
      }
      else
        Audio.BackgroundSoundStop();
    }

    public void SoundLoopFade(int second)
    {
      this.PlayingBackground = null;
      Audio.BackgroundSoundFadeOut(second * 1000);
    }

    public void SoundLoopMemorize()
    {
      this.lastBackground = this.PlayingBackground;
    }

    public void SoundLoopRestore()
    {
      this.SoundLoopPlay(this.lastBackground);
    }

    public void MusicEffectPlay(AudioFile musicEffect)
    {
      // A null or unnamed effect stops any current effect instead of playing.
      if (musicEffect != null && musicEffect.Name != "")
        Audio.SongEffectPlay(musicEffect, false);
      else
        Audio.SongEffectStop();
    }

    public void MusicEffectStop()
    {
      if (!Audio.IsSongEffectPlaying)
        return;

      Audio.SongEffectStop();
    }

    public void SoundPlay(AudioFile se)
    {
      // Null or unnamed effects are ignored.
      if (se == null || se.Name == "")
        return;

      Audio.SoundEffectPlay(se);
    }

    public void SoundStop()
    {
      Audio.SoundEffectStop();
    }
  }
}
