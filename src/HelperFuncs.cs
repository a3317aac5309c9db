/*
 * Static helpers turn race places and times into display text, move a value toward a target each
 * frame by blending or at a fixed rate, and build GUI rectangles anchored to screen edges or
 * centre. The rectangle builders size boxes in pixels, in centimetres through the shared density
 * value, or as fractions of screen width. yetiRectCm uses whatever density setCurrentDPI last
 * stored, or 169 if it was never called.
 */
using UnityEngine;

public class HelperFuncs {
	/// <summary>
	/// Shared by setCurrentDPI and yetiRectCm; it keeps its old value when Screen.dpi is 0, which
	/// Unity reports when density is unknown.
	/// </summary>
	static float currentDPI = 169;

	public	HelperFuncs () {
	}

	static public void	setCurrentDPI()
	{
		if (Screen.dpi > 0)
			currentDPI = Screen.dpi;
	}
	static public float	getCurrentDPI()
	{
		return currentDPI;
	}

	static public string convertPosToStr(int i)
	{
		string	end = "th";
		
		// Only exactly 1, 2 and 3 get special endings; every other value, including 0 and
		// negatives, gets "th", so 4 gives "4th".
		if (i == 1)
			end = "st";
		else if (i == 2)
			end = "nd";
		else if (i == 3)
			end = "rd";
		return i.ToString() + end;
	}

	static public string	convertTime(float _time)
	{
		// For 75.456 seconds: minutes 1, seconds 15, centiseconds floor(7545.6) % 100 = 45, giving
		// "01:15:45". Minutes are never wrapped, so 3600 seconds prints 60.
		float minutes = Mathf.Floor(_time / 60);
		float seconds = Mathf.Floor(_time) % 60;
		float centiSeconds = Mathf.Floor ((_time * 100)) % 100;
		return string.Format ("{0:00}:{1:00}:{2:00}", minutes, seconds, centiSeconds);
	}

	static public float	smoothClose(float _source, float _destination, float _dt, float _speed, float _tol)
	{
		// Blends by the fraction dt*speed: source 0, destination 10, dt 0.1, speed 5 gives 5.
		float ret = (1f - _dt* _speed)* _source + _dt* _speed* _destination;
		// Snapping inside the tolerance lets the approach finish instead of shrinking forever.
		if (Mathf.Abs(ret - _destination)< _tol)
			return _destination;
		// Clamps overshoot, which happens when dt*speed exceeds 1.
		if (_source < _destination)
		{
			if (ret > _destination)
				return _destination;
		}
		else if (_source > _destination)
		{
			if (ret < _destination)
				return _destination;
		}
		return ret;
	}

	static public float	linearClose(float _source, float _destination, float _dt, float _speed)
	{
		// Moves a fixed dt*speed toward the target: 0 toward 10 with dt 0.5, speed 4 gives 2; an
		// overshoot is clamped to the target.
		float	ret= _source + yetiSign(_destination - _source)* _dt* _speed;
		if (_source < _destination)
		{
			if (ret > _destination)
				return _destination;
		}
		else if (_source > _destination)
		{
			if (ret < _destination)
				return _destination;
		}
		else
			return _destination;
		return ret;
	}

	static public float	yetiSign(float _number)
	{
		if (_number > 0)
			return 1;
		else if (_number < 0)
			return -1;
		return 0;
	}

	static public	Rect yetiRect(string _posX, string _posY, float _x, float _y, float _w, float _h)
	{
		Rect vbox =  new Rect(_x, _y, _w, _h);
		// x and y are offsets added to the anchor; "left", "top" or any unrecognised string leave
		// them unchanged.
		if (_posX == "left")
			;
		else if (_posX == "center")
			vbox.x+= (Screen.width- vbox.width)/ 2;
		else if (_posX == "right")
			vbox.x+= Screen.width- vbox.width;
		if (_posY == "top")
			;
		else if (_posY == "center")
			vbox.y+= (Screen.height- vbox.height)/ 2;
		else if (_posY == "bottom")
			vbox.y+= Screen.height- vbox.height;
		return vbox;
	}

	static public	Rect yetiRectCm(string _posX, string _posY, float _x, float _y, float _w, float _h)
	{
		// Dividing by 2.54 cm per inch turns centimetres into pixels: 1 cm at 169 dpi is about
		// 66.5 pixels.
		_x*= currentDPI / 2.54f;
		_y*= currentDPI / 2.54f;
		_w*= currentDPI / 2.54f;
		_h*= currentDPI / 2.54f;
		Rect vbox =  new Rect(_x, _y, _w, _h);
		if (_posX == "left")
			;
		else if (_posX == "center")
			vbox.x+= (Screen.width- vbox.width)/ 2;
		else if (_posX == "right")
			vbox.x+= Screen.width- vbox.width;
		if (_posY == "top")
			;
		else if (_posY == "center")
			vbox.y+= (Screen.height- vbox.height)/ 2;
		else if (_posY == "bottom")
			vbox.y+= Screen.height- vbox.height;
		return vbox;
	}

	static public	Rect yetiRectPrecent(Texture2D _texture, float _percentage,
		string _posX, string _posY, float _perX, float _perY)
	{
		float w = Screen.width* _perX;
		float h = Screen.height* _perY;
		float percent;
		float	perW;
		float	perH;

		percent = Screen.width* _percentage;
		// Height keeps the texture's aspect ratio: a 200x100 texture at percentage 0.5 on a
		// 1000-pixel-wide screen becomes 500x250.
		perH = ((float)_texture.height* percent)/ (float)_texture.width;
		perW = percent;
		Rect vbox =  new Rect(w, h, perW, perH);
		if (_posX == "left")
			;
		else if (_posX == "center")
			vbox.x+= (Screen.width- vbox.width)/ 2;
		else if (_posX == "right")
			vbox.x+= Screen.width- vbox.width;
		if (_posY == "top")
			;
		else if (_posY == "center")
			vbox.y+= (Screen.height- vbox.height)/ 2;
		else if (_posY == "bottom")
			vbox.y+= Screen.height- vbox.height;
		return vbox;
	}

	static public	Rect yetiRectScreenRatio(float _percentage,
		string _posX, string _posY, float _perX, float _perY, float _ratio)
	{
		float x = Screen.width* _perX;
		float y = Screen.height* _perY;
		
		float percent = Screen.width* _percentage;
		// Height is width times ratio: screen width 800, percentage 0.25, ratio 2 gives 200x400.
		float	perW = percent* _ratio;
		Rect vbox =  new Rect(x, y, percent, perW);
		if (_posX == "left")
			;
		else if (_posX == "center")
			vbox.x+= (Screen.width- vbox.width)/ 2;
		else if (_posX == "right")
			vbox.x+= Screen.width- vbox.width;
		if (_posY == "top")
			;
		else if (_posY == "center")
			vbox.y+= (Screen.height- vbox.height)/ 2;
		else if (_posY == "bottom")
			vbox.y+= Screen.height- vbox.height;
		return vbox;
	}

	
}
