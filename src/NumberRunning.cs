/*
 * Counts a number shown in a Text from a start value to a target by a fixed step each frame, with
 * an optional prefix, suffix and dotted format, and calls an optional callback when it finishes.
 * startRun sets the values and the step, and Update then advances the value and redraws it while
 * running.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NumberRunning : MonoBehaviour
{
    public Text text;
    public double numFrom;
    public double numTo;
    public string prefix;
    public string suffix;
    public float timeRun;
    public bool isDotFormat;

    private System.Action _callback;
    private int _offset;

    private bool _isRunning = false;

	// Use this for initialization
	void Start ()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The last step snaps to numTo instead of overshooting. With a step of 10 from 0 to 1000,
        // 990 is not below 990, so the value jumps to 1000 and the run stops.
        if (_isRunning)
        {
            if (_offset > 0)
            {
                if (numFrom < numTo - _offset)
                {
                    numFrom += _offset;
                } else
                {
                    numFrom = numTo;
                    _isRunning = false;
                    if (_callback != null)
                    {
                        _callback();
                    }
                }
            } else
            {
                if (numFrom > numTo - _offset)
                {
                    numFrom += _offset;
                }else
                {
                    numFrom = numTo;
                    _isRunning = false;
                    if (_callback != null)
                    {
                        _callback();
                    }
                }
            }
            
            text.text = prefix + getNumberStr(numFrom) + suffix;
        }
	}

    public void startRun(double numFrom, double numTo, float timeRun, System.Action cb = null)
    {
        this.numFrom = numFrom;
        this.numTo = numTo;


        // Spreads the distance over the number of frames timeRun lasts at this frame's delta time,
        // truncated to an int. For example, 0 to 1000 over 2 seconds at 0.02 seconds per frame
        // gives 10 per frame. When the values differ, the step is at least 1 in size.
        _offset = (int)((numTo - numFrom) / (timeRun / Time.deltaTime));
        if (_offset == 0 && this.numFrom < this.numTo)
        {
            _offset = 1;
        }else if (_offset == 0 && this.numFrom > this.numTo)
        {
            _offset = -1;
        }

        _isRunning = true;
        // Equal values call back here at once; the next Update only shows numTo.
        _callback = _offset == 0 ? null : cb;

        if (_offset == 0 && cb != null)
        {
            cb();
        }
    }

    public void setText(string txt)
    {
        text.text = txt;
    }

    public void setPrefix(string txt)
    {
        prefix = txt;
    }
    public void setSuffix(string txt)
    {
        suffix = txt;
    }

    string getNumberStr(double number)
    {
        if (isDotFormat)
        {
            return CommonFunction.getNumberDot(number);
        }
        return number + "";
    }
}
