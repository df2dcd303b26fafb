/*
 * Turns dragging over an animal into brushing while the animal is in its Brush state. A drag step
 * long enough counts as a stroke and raises a speed counter. A stroke whose point is inside the
 * small or big sprite adds that speed to heartProgress, which the heart bar shows. Pauses decay
 * the speed and the star particles, and the animal is brushed at 5500 progress.
 */
using UnityEngine;

public class AnimalBrush : DragButton
{
	/// <summary>
	/// Divisor for the heart bar, so 5000 progress fills it.
	/// </summary>
	private const float progressRatio = 5000f;
	public Animal animal;
	public tk2dSprite sprite;
	public tk2dSprite bigSprite;
	public tk2dUIProgressBar heart;
	public ParticleSystem brushStars;
	
	private int heartProgress;
	private int heartSpeed;
	private Vector3 lastPosition;
	
	private double lastTime;
	
	protected override void OnButtonClick ()
	{
		brushStars.emissionRate = 0;
		lastPosition = dragSprite.transform.position;
		heartProgress = 0;
		heartSpeed = 0;
		lastTime =  Time.time;
		lastPosition = dragSprite.transform.position;
		heart.Value = heartProgress/progressRatio;
		shouldScaleSprite = false;
	}
	
	protected override void OnButtonHold()
	{
		MapController mapController = MapController.Instance();
		
		if(animal.animalState == Animal.AnimalStates.Brush)
		{
			// Measured from the last stroke, not the last frame, because lastPosition moves only
			// on a stroke. Slow drags therefore add up until they pass the threshold: with a big
			// sprite local x scale of 1, that is 0.15.
			float speed = Vector3.Distance(dragSprite.transform.position,lastPosition) * mapController.scaleValue;
			
			if(speed > bigSprite.transform.localScale.x * 0.15f)
			{
				heartSpeed++;
				if(brushStars.emissionRate <= 5)
				{
				 brushStars.emissionRate++;
				}
				lastPosition = dragSprite.transform.position;
				
				Vector3 checkPosition = dragSprite.transform.position;
				Vector3 spritePos = sprite.gameObject.transform.position;
				Vector3 spriteSize = sprite.scale/mapController.scaleValue;
				
				// Mirrored sprites have a negative x scale, and the box width must be positive for
				// the bounds test; only the small sprite is corrected this way.
				if(spriteSize.x < 0) spriteSize.x = -spriteSize.x;
				
				if(checkPosition.x >= spritePos.x-spriteSize.x/2 && checkPosition.x <= spritePos.x+spriteSize.x/2
				&& checkPosition.y >= spritePos.y-spriteSize.y/2 && checkPosition.y <= spritePos.y+spriteSize.y/2)
				
				{
					// Each stroke adds the current speed, so steady strokes grow quadratically:
					// ten strokes inside one sprite give 1+2+...+10 = 55. A point inside both
					// sprites counts twice.
					heartProgress += heartSpeed;	
				}

				checkPosition = dragSprite.transform.position;
				spritePos = bigSprite.gameObject.transform.position;
				spriteSize = bigSprite.scale/mapController.scaleValue;
				
				if(checkPosition.x >= spritePos.x-spriteSize.x/2 && checkPosition.x <= spritePos.x+spriteSize.x/2
				&& checkPosition.y >= spritePos.y-spriteSize.y/2 && checkPosition.y <= spritePos.y+spriteSize.y/2)
				
				{
					heartProgress += heartSpeed;	
				}
				
				animal.PlayBrushNoise();
				
			}else
			{
				// Speed and emission decay one step per 0.15 s without a stroke, not every frame.
				if(Time.time - lastTime >= 0.15f)
				{
					lastTime = Time.time;
					if(heartSpeed > 0)
					{
						heartSpeed--;
					}
					if(brushStars.emissionRate > 0)
					{
						brushStars.emissionRate--;
					}
				}
			}
			
			if(heartProgress >= 5500f)
			{
				animal.Brush(2);
				brushStars.emissionRate = 0;
			}
		}else
		{
			dragSprite.gameObject.SetActive(false);
		}
		
		heart.Value = heartProgress/progressRatio;

	}
	
	protected override void OnButtonExit ()
	{
		heartProgress = 0;
		heartSpeed = 0;
		brushStars.emissionRate = 0;
	}

	// Use this for initialization
	void Start ()
	{
		DragStart();
	}
	
	// Update is called once per frame
	void Update ()
	{
		DragUpdate();
	}
	
}
