/*
 * Animates an integer shown on a UILabel from its current value to a target over CountTime
 * seconds. Setting Current or CountTo recomputes a per-second rate. Update advances the value by
 * that rate, clamps it at the target and raises OnCounterStop. Each frame the floored value is
 * written through Text, which applies FormatText and optional thousands separators.
 */
using System;
using UnityEngine;

namespace NGUIComponents
{
  public class XIUILabelCounter : XIUIData
  {
    public string  FormatText  = "{0}";
    public float   CountTime   = 1f;
    public UILabel Label;
    public bool    WithCommma;
    public Action  OnCounterStop;


    private float current;

    public int Current
    {
      get
      {
        return Mathf.FloorToInt(current);
      }
      set
      {
        // Setting Current restarts the animation from the new value toward CountTo.
        current = value;
        this.setStep();
      }
    }

    private int countTo;

    public int CountTo
    {
      get
      {
        return countTo;
      }
      set
      {
        countTo = value;
        this.setStep();
      }
    }

    public void SetCurrent(int in_current)
    {
      // SetCurrent jumps straight to the value without animating, because the rate becomes zero.
      current              = in_current;
      this.countTo         = in_current;
      this.stepParSeconds = 0f;
    }

    
    private float stepParSeconds;
    private void setStep()
    {
      // For example, current 0, CountTo 100 and CountTime 2 give 50 per second.
      stepParSeconds = (CountTo - current) / CountTime;
    }

    public void Awake()
    {
      // Label must be assigned before Awake, because Text writes to it.
      this.Text = this.WithCommma ? string.Format("{0:#,0}", this.Current) : this.Current.ToString();
    }

    public void Update()
    {
      if (0f == stepParSeconds)
      {
        return;
      }

      // The value can overshoot in one frame, so the checks below clamp it to countTo.
      current += stepParSeconds * Time.deltaTime;

      if (0f <= stepParSeconds)
      {
        //Count Up
        if (current >= countTo)
        {
          current             = countTo;
          this.stepParSeconds = 0f;
          if (null != this.OnCounterStop)
          {
            this.OnCounterStop();
          }
        }
      }
      else
      {
        if (current <= countTo)
        {
          current             = countTo;
          this.stepParSeconds = 0f;
          if (null != this.OnCounterStop)
          {
            this.OnCounterStop();
          }
        }
      }
      
      this.Text = this.WithCommma ? string.Format("{0:#,0}", this.Current) : this.Current.ToString();
    }

    public string Text
    {
      get
      {
        return this.Label.text;
      }
      set
      {
        string output_value;

        // FormatText that is null, empty or "{0}" passes the value through unchanged; otherwise,
        // for example, "{0} pt" gives "1,234 pt".
        if (string.IsNullOrEmpty(this.FormatText) || this.FormatText == "{0}")
        {
          output_value = value;
        }
        else
        {
          output_value = string.Format(this.FormatText, value);
        }

        // The label is written only when the text actually differs.
        if (this.Label.text != output_value)
        {
          this.Label.text = output_value;
        }
      }
    }
  }
}
