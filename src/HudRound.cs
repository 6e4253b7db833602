/*
 * Drives the in-round HUD: it lays out the background, the task display, the characters, the score
 * bar with star markers, the move counter, the boss life bar and the booster panel, and reports
 * progress through queries such as IsTasksDone and IsMovesDone. SetTasks builds the round from
 * Base.currentRound(). Grid and Boss rounds roll a fixed set of tasks in on a transporter. Manual
 * and Claw rounds split every task into two pieces, queue them in task_manual and feed them into
 * two slots held in tasks and tasksmanualcell. Scores and moves are stored only as TextMeshPro
 * label text and parsed back when read, and the rotation event runs SetPosition, which looks up
 * the booster panel that SetBoosters and SetPositionBoosters then use.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class HudRound : MonoBehaviour {

    /// <summary>
    /// Live booster instances created by SetBoosters, in panel slot order: index i sits on
    /// pivot_booster_{i+1}, while the Booster lookups below match on numbooster rather than on
    /// position.
    /// </summary>
    public List<GameObject> boosterscur = new List<GameObject>();
    /// <summary>
    /// Current task instances shown to the player. Grid and Boss rounds hold one entry per round
    /// task; Manual and Claw rounds hold exactly two slots, each null while empty, and every count
    /// and IsDone check skips null slots.
    /// </summary>
    public GameObject[] tasks;

    /// <summary>
    /// Character instances spawned for this round, not prefabs; prefabs come from the game
    /// controller's array of the same name. In a Boss round the boss is the only entry, so the boss
    /// methods below read index 0.
    /// </summary>
    public List<GameObject> characters_good = new List<GameObject>();
    public GameObject taptosetPortrait;
    public GameObject taptosetLandscape;
    public GameObject taskmanual_transporter;
    public GameObject taskclaw_transporter;

    GameController gamecontroller;
    Round currentRound;
    GameObject taskspivot;

    GameObject hud_boosters_hide;
    GameObject b_pause;
    GameObject taptosetcur;

    GameObject boosters_panel;

    GameObject conveer;

    /// <summary>
    /// Queue of task pieces waiting for a Manual or Claw slot. Pieces leave it at random through
    /// GetRandomTaskManual, and its count is what the boxes label shows.
    /// </summary>
    List<GameObject> task_manual = new List<GameObject>();
    /// <summary>
    /// Carrier objects for the two Manual or Claw slots, indexed like tasks, so slot i's piece and
    /// its carrier share index i.
    /// </summary>
    GameObject[] tasksmanualcell;

    GameObject boxes;
    GameObject background;

    bool characterRunDone = false;

    void OnEnable()
    {
        // The handler is attached only while enabled, and OnDisable removes the same handler, so a
        // disabled HUD does not react to rotation.
        InterfaceController.OnRotateSecond += SetPosition;
    }
    void OnDisable()
    {
        InterfaceController.OnRotateSecond -= SetPosition;
    }

    // Use this for initialization
    void Start () {
        // Start caches the round, but SetTasks reads it again, so a round set after Start is still
        // the one laid out there.
        gamecontroller = Base.gameController();
        currentRound = Base.currentRound();
        // SetTasks looks up tasks, conveer and boxes under this object, so it depends on Start
        // having filled this field.
        background = Base.getChildObjectByName(gameObject, "background");

        SetBackground();
    }
	
	// Update is called once per frame
	void Update () {

        // The pause button reacts only while the game waits for the player; taps during other
        // phases, such as booster phases, are ignored.
        if (Base.GamePhase == Phases.WaitUser)
        {
            if (BaseController.touchEventBeganByObject(gameObject, "b_pause"))
            {
                Base.sendMessageToObject("InterfaceController", "OpenPause");
            }
        }
    }

    private void SetPosition()
    {
        // Panel references are looked up again before layout because SetPositionBoosters reads
        // boosters_panel, hud_boosters_hide and b_pause.
        InitHudBoosters();

        // An existing tap-to-set is rebuilt so it switches to the prefab for the new orientation;
        // none is created if none was showing.
        if (taptosetcur != null)
        {
            CreateTaptoset();
        }
        SetPositionBoosters();
    }

    public void SetBackground()
    {
        // Default layout: scale from Base.GetBoxScale and height from Base.objPositionCamY(100),
        // with horizontal position and depth taken from the HUD object.
        GameObject bg = Base.getChildObjectByName(gameObject, "background");
        bg.transform.localScale = Base.GetBoxScale();
        bg.transform.position = new Vector3(gameObject.transform.position.x, Base.objPositionCamY(100), gameObject.transform.position.z);

        // Only narrow landscape screens (aspect under 1.2) replace the default with a fixed scale
        // and height per round type. For example, a Claw round at aspect 1.1 gets scale 0.85 and y
        // 4, while at aspect 1.5, or in portrait, the default stays.
        if (Base.ScreenOrient() == GameOrient.Landscape)
        {
            // ipad tall
            if (Camera.main.aspect < 1.2f)
            {
                if (currentRound.typround == RoundType.Boss)
                {
                    bg.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    bg.transform.position = new Vector3(bg.transform.position.x, 4.2f, bg.transform.position.z);
                }
                if (currentRound.typround == RoundType.Grid)
                {
                    bg.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
                    bg.transform.position = new Vector3(bg.transform.position.x, 4.3f, bg.transform.position.z);
                }
                if (currentRound.typround == RoundType.Claw)
                {
                    bg.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                    bg.transform.position = new Vector3(bg.transform.position.x, 4f, bg.transform.position.z);
                }
                if (currentRound.typround == RoundType.Manual)
                {
                    bg.transform.localScale = new Vector3(1f, 1f, 1f);
                    bg.transform.position = new Vector3(bg.transform.position.x, 4.4f, bg.transform.position.z);
                }
            }
        }
    }

    // начать раунд
    public void SetTasks()
    {
        // Re-reading the round here makes the layout use the round that is current when play
        // starts, not the one cached in Start.
        currentRound = Base.currentRound();

        taskspivot = Base.getChildObjectByName(background, "tasks");
        conveer = Base.getChildObjectByName(background, "conveer");
        boxes = Base.getChildObjectByName(background, "boxes");

        // The boss life bar is hidden for every round type except Boss; a Grid round still has it
        // positioned below, on the now inactive object.
        if (currentRound.typround != RoundType.Boss)
        {
            Base.getChildObjectByName(gameObject, "lifeboss").gameObject.SetActive(false);
        }

        if (currentRound.typround == RoundType.Grid || currentRound.typround == RoundType.Boss)
        {
            GameObject lifeboss = Base.getChildObjectByName(gameObject, "lifeboss");
            lifeboss.transform.position = Base.objPositionCam(lifeboss, 50, 100);
        }

        if (currentRound.typround == RoundType.Grid || currentRound.typround == RoundType.Boss)
        {
            // Grid and Boss rounds do not use the box counter.
            boxes.SetActive(false);
            // тележка с заданиями
            taskspivot.transform.position = new Vector3(8, taskspivot.transform.position.y, taskspivot.transform.position.z);
            // The task cart starts 8 units to the right with the conveyor scrolling; the MoveTo at
            // the end brings it to x 0 and only then stops the conveyor.
            conveer.GetComponent<ConveerScroll>().StartMove(0.006f, 0.002f);

            int countTask = currentRound.tasks.Length;
            tasks = new GameObject[countTask];

            for (int i = 0; i < countTask; i++)
            {
                // Task positions come from pivots named after the task count, so each count has
                // its own layout: with 3 tasks the pivots are task3_0, task3_1 and task3_2.
                GameObject child = Base.getChildObjectByName(taskspivot, "task" + countTask.ToString() + "_" + i.ToString());
                Vector3 pos_task = child.transform.position;

                GameObject cur = Instantiate(currentRound.tasks[i].task, pos_task, Quaternion.identity) as GameObject;
                Base.getChildObjectByName(cur, "text").GetComponent<TextMeshPro>().text = currentRound.tasks[i].count.ToString();
                // Scale is set while the instance has no parent, so its world size equals the
                // pivot's; assigning transform.parent afterwards keeps that world size. The same
                // pattern is used for every spawned object below.
                cur.transform.localScale = child.transform.lossyScale;
                cur.transform.parent = taskspivot.transform;
                tasks[i] = cur;

                if (currentRound.typround == RoundType.Boss)
                {
                    // In Boss rounds the count label is kept but its renderer is turned off.
                    Base.getChildObjectByName(Base.getChildObjectByName(tasks[i], "textPivot"), "text").GetComponent<MeshRenderer>().enabled = false;
                }

            }

            // создать одного персонажа
            if (currentRound.typround == RoundType.Grid)
            {
                GameObject child_character = Base.getChildObjectByName(taskspivot, "character_pivot");
                Vector3 pos_character = child_character.transform.position;

                // Round 1 always uses the first good-character prefab; from round 2 on a random
                // one is picked.
                GameObject character = gamecontroller.characters_good[0];
                if (Base.curRound > 1)
                {
                    character = GetRandomGoodCharacter();
                }
                GameObject cur_character = Instantiate(character, pos_character, Quaternion.Euler(0, 180, 0)) as GameObject;
                cur_character.transform.localScale = child_character.transform.lossyScale;
                cur_character.transform.parent = taskspivot.transform;
                characters_good.Add(cur_character);
            }

            // создать босса
            if (currentRound.typround == RoundType.Boss)
            {
                GameObject child_character = Base.getChildObjectByName(taskspivot, "character_boss_pivot");
                Vector3 pos_character = child_character.transform.position;

                // The boss goes into characters_good as its only entry, which the index-0 boss
                // methods rely on.
                GameObject cur_character = Instantiate(gamecontroller.characters_boss[0], pos_character, Quaternion.Euler(0, 180, 0)) as GameObject;
                cur_character.transform.localScale = child_character.transform.lossyScale;
                cur_character.transform.parent = taskspivot.transform;
                characters_good.Add(cur_character);
            }

            // The tutorial check waits until the cart has arrived and the conveyor has stopped.
            taskspivot.GetComponent<TransporterComp>().MoveTo(new Vector3(0, taskspivot.transform.position.y, taskspivot.transform.position.z), delegate() {
                conveer.GetComponent<ConveerScroll>().StopMove();
                CreateTutorial();
            });

        }

        // раунды ручной и клешни
        if (currentRound.typround == RoundType.Manual || currentRound.typround == RoundType.Claw)
        {
            // Manual and Claw rounds always show two slots at once.
            tasks = new GameObject[2];
            tasksmanualcell = new GameObject[2];
            // перемещение задачи конвеер
            Vector3 pos_task = new Vector3(10, 0, 0);
            foreach (Tasks currTask in currentRound.tasks)
            {
                int parts = currTask.count;
                int count_part1;
                int count_part2;
                // Each task is split into two pieces whose counts add up to the original, with the
                // first getting the larger share. For 6 this gives 6/2+1 = 4 and 2; for 5 it gives
                // (5-1)/2+1 = 3 and 2.
                if (parts % 2 == 0)
                {
                    count_part1 = (parts/2)+1;
                    count_part2 = parts- count_part1;
                }
                else
                {
                    count_part1 = ((parts-1)/2)+1;
                    count_part2 = parts - count_part1;
                }

                GameObject task = Instantiate(currTask.task, pos_task, Quaternion.identity) as GameObject;
                Base.getChildObjectByName(task, "text").GetComponent<TextMeshPro>().text = count_part1.ToString();
                // Both pieces join the queue, so it holds twice as many pieces as the round has
                // tasks.
                task_manual.Add(task);

                GameObject task2 = Instantiate(currTask.task, pos_task, Quaternion.identity) as GameObject;
                Base.getChildObjectByName(task2, "text").GetComponent<TextMeshPro>().text = count_part2.ToString();
                task_manual.Add(task2);
            }

            if (currentRound.typround == RoundType.Manual)
            {
                // This fills both slots; with at least one round task the queue has two pieces,
                // enough for both calls.
                AddManualTaskWithCharacter(0);
                AddManualTaskWithCharacter(1);
            }
            if (currentRound.typround == RoundType.Claw)
            {
                // AddClawTask checks the queue itself, so these calls do nothing on an empty
                // queue.
                AddClawTask(0);
                AddClawTask(1);

                // создать девочку
                GameObject child_character2 = Base.getChildObjectByName(taskspivot, "character_girl_pivot");
                Vector3 pos_character2 = child_character2.transform.position;

                GameObject character2 = Base.gameController().characters_girl[0];

                GameObject cur_character2 = Instantiate(character2, pos_character2, Quaternion.Euler(0, 180, 0)) as GameObject;
                cur_character2.transform.localScale = child_character2.transform.lossyScale;
                cur_character2.transform.parent = taskspivot.transform;
                characters_good.Add(cur_character2);
            }

            // The counter shows pieces still queued after both slots have taken theirs: 3 tasks
            // give 6 pieces, and the label shows 4.
            Base.getChildObjectByName(boxes, "boxestext").GetComponent<TextMeshPro>().text = task_manual.Count.ToString();
            boxes.transform.position = new Vector3(Base.objPositionCamX(100), boxes.transform.position.y, boxes.transform.position.z);

            // Unlike Grid and Boss, the tutorial check runs at once, without waiting for a
            // transporter.
            CreateTutorial();
        }
    }

    GameObject GetRandomTaskManual()
    {
        // Draws a random queued piece and removes it, so no piece is handed out twice. With an
        // empty queue Random.Range(0, 0) returns 0 and the indexing throws, so callers check Count
        // first or rely on the queue being full.
        int count = task_manual.Count;

        int rnd = Random.Range(0, count);
        GameObject res = task_manual[rnd];
        task_manual.RemoveAt(rnd);

        return res;
    }

    void AddManualTaskWithCharacter(int numtask)
    {
        // перемещение задачи конвеер
        GameObject child_task = Base.getChildObjectByName(taskspivot, "task_manual_pivot_" + numtask.ToString());
        Vector3 pos_task = child_task.transform.position;
        // The carrier starts 7 units to the right of its slot pivot.
        pos_task = pos_task + new Vector3(7, 0, 0);

        // создать носитель
        GameObject task_transporter = Instantiate(taskmanual_transporter, pos_task, Quaternion.Euler(0, 0, 0)) as GameObject;
        tasksmanualcell[numtask] = task_transporter;
        task_transporter.transform.localScale = child_task.transform.lossyScale;
        // The carrier is parented under the slot pivot, and the piece under the carrier, so each
        // follows its parent.
        task_transporter.transform.parent = child_task.transform;

        GameObject task = GetRandomTaskManual();
        task.transform.localScale = task_transporter.transform.lossyScale;
        task.transform.position = task_transporter.transform.position;
        task.transform.parent = task_transporter.transform;
        // Slot i now refers to the piece, and IsTasksDone and the count queries read it from here.
        tasks[numtask] = task;

        task_transporter.GetComponent<TaskManualTransporter>().task = task;
        // taskcount stores the piece's current difference count as the baseline that
        // CharacterActionManualTask compares against.
        task_transporter.GetComponent<TaskManualTransporter>().taskcount = task.GetComponent<ChipTask>().GetCountChipDiff();

        //создать персонажа
        task_transporter.GetComponent<TaskManualTransporter>().CreateAndMoveCharacter(child_task.transform.position);
    }

    void DeleteManualTaskWithCharacter(int numtask)
    {
        // The slot is cleared first, so count and done checks skip it while the carrier leaves.
        tasks[numtask] = null;
        // убрать носитель
        tasksmanualcell[numtask].GetComponent<TaskManualTransporter>().MoveAndDeleteTaskManual();

        // The slot is refilled only while pieces remain; otherwise it stays null and no longer
        // blocks IsTasksDone.
        if (task_manual.Count > 0)
        {
            AddManualTaskWithCharacter(numtask);
        }
    }

    public void AddClawTask(int numtask)
    {
        if (task_manual.Count > 0)
        {
            // создать носитель
            GameObject child_task = Base.getChildObjectByName(taskspivot, "task_claw_pivot_" + numtask.ToString());
            Vector3 pos_task = child_task.transform.position;
            // The claw carrier starts 3 units above its slot pivot and is then moved in by
            // MoveInClawWithBox toward the pivot position.
            pos_task = pos_task + new Vector3(0, 3, 0);

            GameObject task_transporter = Instantiate(taskclaw_transporter, pos_task, Quaternion.Euler(0, 0, 0)) as GameObject;
            tasksmanualcell[numtask] = task_transporter;
            task_transporter.transform.localScale = child_task.transform.lossyScale;
            task_transporter.transform.parent = child_task.transform;

            // получить задачу из списка
            GameObject task = GetRandomTaskManual();
            task.transform.localScale = task_transporter.transform.lossyScale;
            task.transform.position = task_transporter.transform.position;
            task.transform.parent = task_transporter.transform;
            tasks[numtask] = task;

            task_transporter.GetComponent<TaskClawTransporter>().task = task;
            task_transporter.GetComponent<TaskClawTransporter>().taskcount = task.GetComponent<ChipTask>().GetCountChipDiff();
            task_transporter.GetComponent<TaskClawTransporter>().MoveInClawWithBox(child_task.transform.position);
        }
    }

    void DeleteClawTask(int numtask)
    {
        // Unlike the manual path, there is no refill here: the slot index goes to
        // MoveOutClawWithBox, and AddClawTask is public and takes that same index.
        tasks[numtask] = null;
        // убрать носитель
        tasksmanualcell[numtask].GetComponent<TaskClawTransporter>().MoveOutClawWithBox(numtask);
    }

    // задания не выполнены
    public void SetSadCharactersGood()
    {
        // The Animator State value used differs per round type. Manual rounds go through the
        // carriers because those characters belong to them, and Boss rounds affect only entry 0.
        if (currentRound.typround == RoundType.Grid)
        {
            foreach (GameObject character in characters_good)
            {
                character.GetComponent<Animator>().SetInteger("State", 9);
            }
        }
        if (currentRound.typround == RoundType.Claw)
        {
            foreach (GameObject character in characters_good)
            {
                character.GetComponent<Animator>().SetInteger("State", 4);
            }
        }
        if (currentRound.typround == RoundType.Manual)
        {
            for (int i = 0; i < tasksmanualcell.Length; i++)
            {
                GameObject taskcell = tasksmanualcell[i];
                if (taskcell != null)
                {
                    taskcell.GetComponent<TaskManualTransporter>().SetCaharacterSad();
                }
            }
        }
        if (currentRound.typround == RoundType.Boss)
        {
            characters_good[0].gameObject.GetComponent<Animator>().SetInteger("State", 9);
        }
    }

    public void SetIdleCharactersGood()
    {
        // Grid and Claw characters all get State 1, while the boss is reset through
        // CharacterAnimBoss instead of the Animator.
        if (currentRound.typround == RoundType.Grid || currentRound.typround == RoundType.Claw)
        {
            foreach (GameObject character in characters_good)
            {
                character.GetComponent<Animator>().SetInteger("State", 1);
            }
        }
        if (currentRound.typround == RoundType.Manual)
        {
            for (int i = 0; i < tasksmanualcell.Length; i++)
            {
                GameObject taskcell = tasksmanualcell[i];
                if (taskcell != null)
                {
                    taskcell.GetComponent<TaskManualTransporter>().SetCaharacterStandIdle();
                }
            }
        }
        if (currentRound.typround == RoundType.Boss)
        {
            characters_good[0].gameObject.GetComponent<CharacterAnimBoss>().SetBossToIdle();
        }
    }

    public void SetStateCharactersGood(int state)
    {
        foreach (GameObject character in characters_good)
        {
            // Destroyed Unity objects compare equal to null, so removed characters are skipped.
            if (character != null)
            {
                character.GetComponent<Animator>().SetInteger("State", state);
            }
        }
    }

    public void CharacterActionManualTask()
    {
        // Compares each carrier's stored baseline with the piece's current difference count. For
        // example, a baseline of 8 and a current count of 2 is a drop of 6, which is at least 5,
        // so the character jumps and the baseline becomes 2. A drop of 4 gives no jump but still
        // moves the baseline, so each call measures only new progress.
        for (int i = 0; i < tasksmanualcell.Length; i++)
        {
            GameObject taskcell = tasksmanualcell[i];
            if (taskcell != null)
            {
                int taskcount = taskcell.GetComponent<TaskManualTransporter>().taskcount;
                int countdiff = taskcell.GetComponent<TaskManualTransporter>().task.GetComponent<ChipTask>().GetCountChipDiff();

                if (taskcount - countdiff >= 5)
                {
                    taskcell.GetComponent<TaskManualTransporter>().SetCaharacterJump();
                }

                taskcell.GetComponent<TaskManualTransporter>().taskcount = countdiff;

            }
        }
    }

    public void CharacterGoodRun()
    {
        // characterRunDone limits this run to one time per HUD instance.
        if (!characterRunDone)
        {
            // Spawns a random good character 5 units left of character_pivot; it is neither
            // parented nor added to characters_good. It walks to x 0 and restarts the conveyor on
            // arrival.
            GameObject child_character = Base.getChildObjectByName(taskspivot, "character_pivot");
            Vector3 pos_character = child_character.transform.position;
            pos_character = pos_character + new Vector3(-5, 0, 0);

            GameObject cur_character = Instantiate(GetRandomGoodCharacter(), pos_character, Quaternion.Euler(0, 180, 0)) as GameObject;
            cur_character.transform.localScale = child_character.transform.lossyScale;
            cur_character.GetComponent<Animator>().SetInteger("State", 11);

            cur_character.GetComponent<TransporterComp>().MoveTo(new Vector3(0, pos_character.y, pos_character.z), delegate () {
                conveer.GetComponent<ConveerScroll>().StartMove(0.006f, 0.002f);
            });

            characterRunDone = true;
        }
    }

    public GameObject GetRandomGoodCharacter()
    {
        // Picks from the controller's prefab array, not from the instance list of the same name.
        // Random.Range with int arguments excludes max, so every prefab can be chosen.
        int max = Base.gameController().characters_good.Length;
        int rnd_character = Random.Range(0, max);
        return Base.gameController().characters_good[rnd_character];
    }


    public int GetTaskCountAll(int numtask)
    {
        // An index past the end, or an empty slot, gives 0.
        if (numtask <= tasks.Length - 1)
        {
            if (tasks[numtask] != null)
            {
                return tasks[numtask].GetComponent<ChipTask>().GetCountChipAll();
            }
            else return 0;
        }
        else return 0;
    }

    public int GetTasksCountDiff()
    {
        // Sums only occupied slots, so all-empty slots give 0.
        int countdiff = 0;
        for (int i = 0; i < tasks.Length; i++)
        {
            GameObject task = tasks[i];
            if (task != null)
            {
                countdiff = countdiff + tasks[i].GetComponent<ChipTask>().GetCountChipDiff();
            }
        }

        return countdiff;
    }

    public int GetTasksCountAll()
    {
        // Sums the same way as GetTasksCountDiff, but over total counts.
        int countall = 0;
        for (int i = 0; i < tasks.Length; i++)
        {
            GameObject task = tasks[i];
            if (task != null)
            {
                countall = countall + tasks[i].GetComponent<ChipTask>().GetCountChipAll();
            }
        }

        return countall;
    }

    public bool IsTasksDone()
    {
        // This is not a pure query. For Manual and Claw rounds it first updates character
        // animations, removes finished pieces (refilling Manual slots) and refreshes the box
        // counter, so each call advances the round.
        if (currentRound.typround == RoundType.Manual || currentRound.typround == RoundType.Claw)
        {
            if (currentRound.typround == RoundType.Manual)
            {
                // активировать анимацию, когда персонаж выбирает детали
                CharacterActionManualTask();
            }

            // удалить задачу и добавить новую
            for (int i = 0; i < tasks.Length; i++)
            {
                GameObject task = tasks[i];
                if (task != null)
                {
                    if (tasks[i].GetComponent<ChipTask>().IsDone())
                    {
                        if (currentRound.typround == RoundType.Manual)
                        {
                            DeleteManualTaskWithCharacter(i);
                        }
                        if (currentRound.typround == RoundType.Claw)
                        {
                            DeleteClawTask(i);
                        }
                    }
                }
            }

            Base.getChildObjectByName(boxes, "boxestext").GetComponent<TextMeshPro>().text = task_manual.Count.ToString();
        }

        // In a Boss round the result comes only from the boss character; task states are not
        // checked.
        if (currentRound.typround == RoundType.Boss)
        {
            return isBossDone();
        }

        // Any occupied, unfinished slot gives false. Empty slots are skipped, so a Grid round with
        // every task done returns true.
        for (int i = 0; i < tasks.Length; i++)
        {
            GameObject task = tasks[i];
            if (task != null)
            {
                if (!tasks[i].GetComponent<ChipTask>().IsDone())
                {
                    return false;
                }
            }
        }

        if (currentRound.typround == RoundType.Manual || currentRound.typround == RoundType.Claw)
        {
            // Manual and Claw rounds also need the queue to be empty, so finishing the visible
            // pieces is not enough while others wait.
            if (task_manual.Count != 0)
            {
                return false;
            }
        }

        return true;
    }

    public void SetScores()
    {
        GameObject scores = Base.getChildObjectByName(gameObject, "scores");
        scores.transform.position = Base.objPositionCam(gameObject, 0, 100);
        // The start and end children mark the ends of the track in the scores object's local
        // space.
        float startX = Base.getChildObjectByName(scores, "start").transform.localPosition.x;
        float endX = Base.getChildObjectByName(scores, "end").transform.localPosition.x;
        GameObject star1 = Base.getChildObjectByName(scores, "star1");
        GameObject star2 = Base.getChildObjectByName(scores, "star2");
        GameObject star3 = Base.getChildObjectByName(scores, "star3");

        int star1x = currentRound.grid.star1;
        int star2x = currentRound.grid.star2;
        int star3x = currentRound.grid.star3;

        // Stars are placed in proportion to their thresholds against star3, which sits at the end.
        // For example, with start -2, end 2, star1 100 and star3 400, star1 goes to -2 + 4 × 0.25
        // = -1.
        star1.transform.localPosition = new Vector3(startX + (endX - startX) * ((float)star1x / (float)star3x), star1.transform.localPosition.y, star1.transform.localPosition.z);
        star2.transform.localPosition = new Vector3(startX + (endX - startX) * ((float)star2x / (float)star3x), star2.transform.localPosition.y, star2.transform.localPosition.z);
        star3.transform.localPosition = new Vector3(endX, star3.transform.localPosition.y, star3.transform.localPosition.z);

    }

    public void AddScore(int score)
    {
        GameObject scorestext = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "scores"), "scorestext");

        string scoresstr = scorestext.GetComponent<TextMeshPro>().text;
        // The score exists only as label text, and int.Parse throws if that text is not an
        // integer.
        int curScore = int.Parse(scoresstr);

        curScore = curScore + score;
        scorestext.GetComponent<TextMeshPro>().text = curScore.ToString();

        // mask
        GameObject mask = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "scores"), "mask");
        int score3 = currentRound.grid.star3;
        // The mask narrows as the score grows: 150 of 400 gives 1 - 0.375 = 0.625, and any score
        // at or above star3 clamps to 0.
        float percent = 1 - (float)GetScore() / (float)score3;
        percent = percent < 0 ? 0 : percent;

        mask.transform.localScale = new Vector3(percent, 1, 1);
    }

    public int GetScore()
    {
        string scoresstr = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "scores"), "scorestext").GetComponent<TextMeshPro>().text;
        // There is no exception handling here, unlike GetCountMoves.
        return int.Parse(scoresstr);
    }

    public void SetMoves()
    {
        // перемещение движения в поле зрения камеры
        GameObject moves = Base.getChildObjectByName(gameObject, "moves");
        moves.transform.position = Base.objPositionCam(gameObject, 100, 100);

        // The counter starts at the round's move count.
        Base.getChildObjectByName(moves, "movestext").GetComponent<TextMeshPro>().text = currentRound.moves.ToString();
    }

    public void AddMoves(int count)
    {
        GameObject moves = Base.getChildObjectByName(gameObject, "moves");

        int countMovesCur = GetCountMoves();
        // The result never goes below zero: 3 moves plus -5 shows 0.
        if (countMovesCur + count <= 0)
        {
            countMovesCur = 0;
        }
        else
        {
            countMovesCur = countMovesCur + count;
        }

        Base.getChildObjectByName(moves, "movestext").GetComponent<TextMeshPro>().text = countMovesCur.ToString();
    }

    public int GetCountMoves()
    {
        GameObject moves = Base.getChildObjectByName(gameObject, "moves");
        string movesstr = string.Empty;
        int res = 0;
        movesstr = Base.getChildObjectByName(moves, "movestext").GetComponent<TextMeshPro>().text;
        // An unparsable label reads as 0, which IsMovesDone treats as out of moves.
        try
        {
            res = int.Parse(movesstr);
        }
        catch
        {
            res = 0;
        }
        return res;
    }

    public bool IsMovesDone()
    {
        int res = GetCountMoves();

        if (res == 0)
        {
            return true;
        }

        return false;
    }

    public Vector3 GetPositionTextMoves()
    {
        GameObject moves = Base.getChildObjectByName(gameObject, "moves");
        GameObject pivot = Base.getChildObjectByName(moves, "moves_pivot");

        // Returns the world position of the moves_pivot child under the moves counter.
        return pivot.transform.position;
    }

    public void AddLifeBoss(float countlife)
    {
        GameObject textlife = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "lifeboss"), "lifecount");

        // The label shows countlife × 100, with negatives shown as 0. Convert.ToInt32 rounds to
        // nearest with halves to even, so 0.456 becomes 45.6 and is shown as 46.
        float intlife = countlife * 100;
        intlife = intlife < 0 ? 0 : intlife;
        int cntlife = System.Convert.ToInt32(intlife);
        textlife.GetComponent<TextMeshPro>().text = cntlife.ToString();

        // mask
        GameObject mask = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "lifeboss"), "mask");
        // The mask's x scale takes countlife as given.
        mask.transform.localScale = new Vector3(countlife , 1, 1);
    }

    public void SetLifeBossDone()
    {
        GameObject textlife = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "lifeboss"), "lifecount");
        // Sets the label and the mask to zero directly, without going through AddLifeBoss.
        textlife.GetComponent<TextMeshPro>().text = "0";

        // mask
        GameObject mask = Base.getChildObjectByName(Base.getChildObjectByName(gameObject, "lifeboss"), "mask");
        mask.transform.localScale = new Vector3(0, 1, 1);
    }

    public void CheckStateBoss()
    {
        // Guarded by round type, because outside Boss rounds characters_good[0] is not a boss.
        if (currentRound.typround == RoundType.Boss)
        {
            characters_good[0].GetComponent<CharacterAnimBoss>().CheckState();
        }
    }

    public void SetBossIsStars()
    {
        if (currentRound.typround == RoundType.Boss)
        {
            characters_good[0].GetComponent<CharacterAnimBoss>().SetBossIsStarsBooster();
        }
    }

    public bool IsBossStars()
    {
        // There is no round-type check here, so this method, isBossDone and
        // CharacterPositionForTasks must only be called in a Boss round, where characters_good[0]
        // carries CharacterAnimBoss.
        return characters_good[0].GetComponent<CharacterAnimBoss>().isStars;
    }

    public void CheckLifeBoss(int countdiff)
    {
        if (currentRound.typround == RoundType.Boss)
        {
            characters_good[0].GetComponent<CharacterAnimBoss>().CheckLifeBoss(countdiff);
        }
    }

    public bool isBossDone()
    {
        return characters_good[0].GetComponent<CharacterAnimBoss>().isBossDone();
    }

    public Vector3 CharacterPositionForTasks()
    {
        return characters_good[0].GetComponent<CharacterAnimBoss>().GetPositionForTasks();
    }

    // -------------------------------------------------------
    // -------------------------------------------------------

    void InitHudBoosters()
    {
        // This is the only place boosters_panel, hud_boosters_hide and b_pause are assigned, and
        // it runs from SetPosition.
        b_pause = Base.getChildObjectByName(gameObject, "b_pause");
        boosters_panel = Base.getChildObjectByName(gameObject, "booster_panel");
        hud_boosters_hide = Base.getChildObjectByName(boosters_panel, "hud_boosters_hide");
    }

    void CreateTaptoset()
    {
        // The old instance is destroyed first, so at most one exists.
        DeleteTaptoset();

        if (Base.ScreenOrient() == GameOrient.Landscape)
        {
            // Both orientations use the pivot_taptoset position and differ only in which prefab is
            // spawned.
            Vector3 postaptoset = Base.getChildObjectByName(boosters_panel, "pivot_taptoset").transform.position;
            taptosetcur = Instantiate(taptosetLandscape, postaptoset, Quaternion.identity) as GameObject;
        }
        else
        {
            Vector3 postaptoset = Base.getChildObjectByName(boosters_panel, "pivot_taptoset").transform.position;
            taptosetcur = Instantiate(taptosetPortrait, postaptoset, Quaternion.identity) as GameObject;
        }
    }

    void DeleteTaptoset()
    {
        if (taptosetcur != null)
        {
            Destroy(taptosetcur);
            // Clearing the reference matters, because SetPosition and SetPositionBoosters choose
            // their layout by whether it is null.
            taptosetcur = null;
        }
    }

    public void ClearBoosterTouch()
    {
        // Removes the tap-to-set and puts the pause button and boosters back on the normal panel
        // pivots.
        DeleteTaptoset();
        SetPositionBoosters();
    }

    // использовать бустер
    // если выбран тапосет, то вызывается при срабатывании тапосета
    // если нету тапосета, то вызывается при нажатии на бустер
    public void UseBooster(int num_booster)
    {
        // Every booster with a matching number is used, and each use logs an analytics event with
        // the current round.
        foreach (GameObject booster in boosterscur)
        {
            if (booster.GetComponent<Booster>().numbooster == num_booster)
            {
                booster.GetComponent<Booster>().UseBooster();
                Base.analyticsController().BoosterUseEvent(num_booster, Base.curRound);
            }
        }
    }

    // активировать бустер
    // вызывается при активации тапосета
    public void ActivateBooster(int num_booster)
    {
        foreach (GameObject booster in boosterscur)
        {
            if (booster.GetComponent<Booster>().numbooster == num_booster)
            {
                booster.GetComponent<Booster>().ActivateBooster();
            }
        }
    }

    public string GetDateBooster(int num_booster)
    {
        // Returns the first match, or a fixed fallback string when no booster has that number.
        foreach (GameObject booster in boosterscur)
        {
            if (booster.GetComponent<Booster>().numbooster == num_booster)
            {
                return booster.GetComponent<Booster>().dateBooster;
            }
        }

        return "1/1/2000 11:59:59 PM";
    }

    // при нажатии на бустер
    public void BoosterTouch(int numbooster)
    {
        // Boosters 2, 5, 6 and 8 skip the tap-to-set. Every number still sets the phase, and
        // unknown numbers set Phases.None.
        if (numbooster != 2 && numbooster != 5 && numbooster != 6 && numbooster != 8)
        {
            CreateTaptoset();
            SetPositionBoosters();
        }
        Base.GamePhase = GetPhase(numbooster);
    }

    Phases GetPhase(int numbooster)
    {
        // Maps 1 to 8 to the phase with the same number; anything else gives Phases.None.
        if (numbooster == 1)
            return Phases.Booster1;
        if (numbooster == 2)
            return Phases.Booster2;
        if (numbooster == 3)
            return Phases.Booster3;
        if (numbooster == 4)
            return Phases.Booster4;
        if (numbooster == 5)
            return Phases.Booster5;
        if (numbooster == 6)
            return Phases.Booster6;
        if (numbooster == 7)
            return Phases.Booster7;
        if (numbooster == 8)
            return Phases.Booster8;

        return Phases.None;
    }

    // получить колличество бустеров по номеру бустера
    public int GetCountBooster(int num_booster)
    {
        // Returns the first matching booster's count, or 0 when none matches.
        foreach (GameObject booster in boosterscur)
        {
            if (booster.GetComponent<Booster>().numbooster == num_booster)
            {
                return booster.GetComponent<Booster>().countBooster;
            }
        }

        return 0;
    }

    // инициализация бустеров
    public void SetBoosters()
    {
        // boosters_panel is assigned only by InitHudBoosters, so SetPosition must have run before
        // this.
        GameObject boosterpanel = boosters_panel;

        int maxboster = currentRound.boosters.Length;
        for (int i = 0; i < maxboster; i++)
        {
            GameObject child = Base.getChildObjectByName(boosterpanel, "pivot_booster_" + (i+1).ToString());
            Vector3 pos_boost = child.transform.position;
            // Null entries get the lock prefab, so every slot gets an object and list indices stay
            // aligned with the pivots.
            if (currentRound.boosters[i] != null)
            {
                boosterscur.Add(Instantiate(currentRound.boosters[i], pos_boost, Quaternion.identity) as GameObject);
            }
            if (currentRound.boosters[i] == null)
            {
                boosterscur.Add(Instantiate(Base.gameController().booster_lock, pos_boost, Quaternion.identity) as GameObject);
            }
            // Indexing with i assumes the list started empty.
            boosterscur[i].transform.parent = gameObject.transform;
            boosterscur[i].transform.localScale = child.transform.lossyScale;
            // Creation stops at six boosters: a round with 8 entries gets only the first six.
            if (boosterscur.Count == 6)
                break;
        }

    }

    // позиционирование бустеров
    void SetPositionBoosters()
    {
        GameObject boosterpanel = boosters_panel;

        // While a tap-to-set is shown, the pause button and boosters go to the pivots under
        // hud_boosters_hide instead.
        if (taptosetcur != null)
        {
            boosterpanel = hud_boosters_hide;
        }

        // The panel itself is always laid out by orientation. Landscape scales it to 0.8, rotates
        // it, places it with objPositionCam(100, 33) and sets the sprite depth to 0.2. Portrait
        // resets scale and rotation and uses objPositionCam(50, 0).
        if (Base.ScreenOrient() == GameOrient.Landscape)
        {
            boosters_panel.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            boosters_panel.transform.rotation = Quaternion.Euler(new Vector3(-180f, 0f, 90));
            boosters_panel.transform.position = Base.objPositionCam(gameObject, 100, 33);

            GameObject sprite = Base.getChildObjectByName(boosters_panel, "sprite");
            sprite.transform.position = new Vector3(sprite.transform.position.x, sprite.transform.position.y, 0.2f);
        }
        else
        {
            boosters_panel.transform.localScale = new Vector3(1f, 1f, 1f);
            boosters_panel.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0));
            boosters_panel.transform.position = Base.objPositionCam(gameObject, 50, 0);
        }

        // b_pause
        GameObject pivotpause = Base.getChildObjectByName(boosterpanel, "pivot_pause");
        b_pause.transform.position = pivotpause.transform.position;
        b_pause.transform.localScale = pivotpause.transform.lossyScale;

        // boosters
        for (int i = 0; i < boosterscur.Count; i++)
        {
            // The target panel needs one pivot per booster, named from 1 upward.
            GameObject child = Base.getChildObjectByName(boosterpanel, "pivot_booster_" + (i + 1).ToString());
            boosterscur[i].transform.position = child.transform.position;
            boosterscur[i].transform.localScale = child.transform.lossyScale;
        }
    }

    // обнулить время у бустера
    // передается из кнопки
    public void InitBoosters()
    {
        for (int i = 0; i < boosterscur.Count; i++)
        {
            // Calls InitBooster on every booster still present, skipping null entries.
            if (boosterscur[i] != null)
            {
                boosterscur[i].GetComponent<Booster>().InitBooster();
            }
        }
    }

    void CreateTutorial()
    {
        // The tutorial is opened only when the round has one, by a message to InterfaceController.
        if (Base.currentRound().tutorial != null)
        {
            Base.sendMessageToObject("InterfaceController", "OpenTutorial");
        }
    }
}
